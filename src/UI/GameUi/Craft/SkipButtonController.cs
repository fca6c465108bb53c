using UnityEngine;

namespace Assets.Scripts.UI.GameUi.Craft
{
    /// <summary>
    /// The skip-craft button; CraftDescriptionView listens to its clicks and writes its price.
    /// </summary>
    public class SkipButtonController : MonoBehaviour
    {
        public UILabel SkipPriceLabel;
    }
}
