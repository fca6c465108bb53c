/*
 * Shows the icon, localized name and localized type of a selected inventory item, and hides itself
 * when the holder or its item is null. It starts hidden and remembers the last holder passed in.
 */
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.UI.GameUi.HUD;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class UiSelectedSlotItemInfoWidget : UiBaseWidget
    {
        public UISprite ItemIcon;
        public UILabel ItemNameLabel;
        public UILabel ItemDescriptionLabel;


        private ItemHolder _currentItem;

        protected override void OnInitialize()
        {
            Disable();
        }


        public void SetItem(ItemHolder itemHolder)
        {
            // The holder is stored even when it is null or has no item, so GetCurrentItem always
            // returns what the last call passed.
            _currentItem = itemHolder;

            if (itemHolder != null && itemHolder.Item != null)
            {
                ItemIcon.spriteName = itemHolder.Item.Icon;
                // Fits the icon to 92 by 92.
                GameHelper.SetSpriteSizeByHeight(ItemIcon, 92, 92);

                ItemNameLabel.text = Localization.Get(itemHolder.Item.LocalizedName);
                ItemDescriptionLabel.text = Localization.Get(itemHolder.Item.LocalizedType);

                Enable();
            }
            else
            {
                Disable();
            }
        }

        public ItemHolder GetCurrentItem()
        {
            return _currentItem;
        }
    }
}
