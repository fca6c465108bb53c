/*
 * Shows one craftable item's icon, scaled by height to 130, and its localized name. A click on the
 * slot is reported to the craft panel of the player's game screen. Init must run first: it stores
 * the item and game manager that Clicked reads, and it registers the click handler. The highlight
 * is set from outside through Selected.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.Craft
{
    public class CraftSlotController : MonoBehaviour
    {
        public UISprite BackgroundSprite;
        public UISprite BackgroundSpriteSelected;
        public UISprite IconSprite;
        public UILabel NameLabel;

        private ItemBase _item;
        private GameManager _gameManager;
        private bool _isSelected;

        public void Init(ItemBase item, GameManager gameManager)
        {
            _gameManager = gameManager;
            _item = item;

            var size = 130;

            IconSprite.spriteName = _item.Icon;
            GameHelper.SetSpriteSizeByHeight(IconSprite, size, size);
            NameLabel.text = Localization.Get(_item.LocalizedName);

            UIEventListener.Get(gameObject).onClick += Clicked;
        }

        public void Clicked(GameObject go)
        {
            // Only the item is passed on. Choosing which slot to highlight happens outside this
            // class.
            _gameManager.LevelManager.Player.PlayerUiController.GameScreenView.CraftPanel.OnCraftSlotClicked(_item);
        }

        public void Selected(bool isSelected)
        {
            _isSelected = isSelected;
            UpdateSelection();
        }

        /// <summary>
        /// After each call, exactly one of the two background sprites is enabled: the selected one
        /// when highlighted, the plain one otherwise.
        /// </summary>
        private void UpdateSelection()
        {
            if (_isSelected)
            {
                BackgroundSprite.enabled = false;
                BackgroundSpriteSelected.enabled = true;
            }
            else
            {
                BackgroundSprite.enabled = true;
                BackgroundSpriteSelected.enabled = false;
            }
        }
    }
}
