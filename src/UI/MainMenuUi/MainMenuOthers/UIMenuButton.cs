/*
 * Holds references to a menu button's root object, background, icon and label for other scripts to
 * use; it has no behavior of its own.
 */
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuUi.MainMenuOthers
{
    public class UiMenuButton : MonoBehaviour
    {
        public GameObject Root;
        public UISprite Background;
        public UISprite Icon;
        public UILabel Label;
    }
}
