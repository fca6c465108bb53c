/*
 * Tints a craft category's background and icon with its panel's active or inactive color.
 * Initialize must run before Select, because Select reads both colors from the stored panel.
 */
using Assets.Scripts.Models.Items;
using UnityEngine;


namespace Assets.Scripts.UI.GameUi.Craft
{
    public class CraftCategoryController : MonoBehaviour
    {
        public CraftCategory Category;
        public UISprite Background;
        public UISprite Icon;

        private CraftPanel _panel;
        private bool _isSelected;

        public void Initialize(CraftPanel panel)
        {
            _panel = panel;
        }

        public void Select(bool selected)
        {
            _isSelected = selected;

            Background.color = _isSelected ? _panel.CategoryActiveColor : _panel.CategoryInactiveColor;
            // Copies the color just set on the background, so the icon and background always
            // match.
            Icon.color = Background.color;
        }
    }
}
