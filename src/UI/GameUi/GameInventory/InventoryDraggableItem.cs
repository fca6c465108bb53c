/*
 * Fills a dragged inventory item's visuals from a slot's placed item. It sets the icon and shows
 * the amount only for stackable items.
 */
namespace Assets.Scripts.UI.GameUi.GameInventory
{
    using UI.UiHelpScripts;
    using UnityEngine;
    using Controllers;
    using Controllers.World.Base;

    public class InventoryDraggableItem : MonoBehaviour
    {
        public UISprite IconSprite;
        public UILabel ItemAmountLabel;

        public Transform CachedTransform { get; private set; }

        public void Init(Controllers.InventoryData.InventorySlot inventorySlot)
        {
            var itemHolder = inventorySlot.PlacedItem;

            // Non-stackable items get an empty label, so no count is drawn for them.
            if (itemHolder.Item.IsStackable)
                this.ItemAmountLabel.text = itemHolder.Amount.ToString();
            else
                this.ItemAmountLabel.text = string.Empty;

            this.IconSprite.spriteName = itemHolder.Item.Icon;
            
            // Uses the sprite's current height for both size arguments.
            this.IconSprite.SetSpriteSizeByHeight(this.IconSprite.height, this.IconSprite.height);
        }
    }

}
