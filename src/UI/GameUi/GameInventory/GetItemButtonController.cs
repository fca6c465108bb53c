/*
 * Resizes the icon sprite by height to 90 by 90 each time the button is enabled.
 */
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class GetItemButtonController : MonoBehaviour
    {
        public UISprite IconSprite;

        void OnEnable()
        {
            GameHelper.SetSpriteSizeByHeight(IconSprite, 90, 90);
        }
    }
}
