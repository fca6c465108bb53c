/*
 * Shows a fixed row of five quick slots bound to the quick slot entries of the player inventory,
 * and turns clicks on them into item use. SetInventory rebuilds the slot views. Grid layout is
 * deferred to the next Update through a flag that is set on enable and after a rebuild. At most
 * one slot is marked active, and LockSelectedItem stops clicks from changing it.
 */
using System.Collections.Generic;

using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.InventoryData;

using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class QuickslotsPanel : Assets.Scripts.UI.UiBaseControllers.UiBasePanelView
    {
        public UIGrid QuickSlotsGrid;

        private PlayerInventory _playerInventory;
        /// <summary>
        /// Slots are built for indices 0 to 4, so the inventory must provide at least five quick
        /// slot entries.
        /// </summary>
        private const int QUICKSLOTS_AMOUNT = 5;
        private bool _needUpdate;
        private bool _lockSelectedItem;

        public List<QuickSlotViewController> QuickSlots { get; set; }
        public QuickSlotViewController ActiveSlotView { get; set; }

        /// <summary>
        /// Only flags the relayout; Update performs it on the next frame the panel is active.
        /// </summary>
        private void OnEnable() { _needUpdate = true; }

        public void SetInventory(PlayerInventory playerInventory)
        {
            _playerInventory = playerInventory;
            if (QuickSlots == null) QuickSlots = new List<QuickSlotViewController>();
            // Destroys the views from any earlier call before rebuilding, so calling SetInventory
            // again does not stack extra slots.
            foreach (var slot in QuickSlots) if (slot != null && slot.gameObject != null) Destroy(slot.gameObject);
            QuickSlots.Clear();

            for (int i = 0; i < QUICKSLOTS_AMOUNT; i++)
            {
                GameObject newView = GameResourcesManager.AddChildFromReference(QuickSlotsGrid.gameObject, "QuickSlot");
                QuickSlotViewController newController = newView.GetComponent<QuickSlotViewController>();
                QuickSlots.Add(newController);
                newController.ParentPanel = this;
                newController.Initialize(GameManager);
                newController.SetInventorySlot(_playerInventory.QuickSlots.Slots[i]);
                newController.UpdateView();
            }
            // Defers Reposition to Update instead of running it while the children are still being
            // added.
            _needUpdate = true;
        }

        public bool HasActiveItem() { return ActiveSlotView != null && ActiveSlotView.ItemHolder != null; }
        public void LockSelectedItem(bool locked) { _lockSelectedItem = locked; }

        public void Refresh() { for (int i = 0; i < QuickSlots.Count; i++) QuickSlots[i].UpdateView(); }

        public void OnSlotClicked(GameObject go)
        {
            if (_lockSelectedItem) return;
            QuickSlotViewController target = go.GetComponent<QuickSlotViewController>();
            // An empty slot becomes active and UseItem receives null. A selectable item becomes
            // the active slot before it is used, while a non-selectable item is used without
            // changing the active slot.
            if (target.ItemHolder == null)
            {
                SelectSlot(target);
                GameManager.LevelManager.Player.UseItem(null);
            }
            else
            {
                if (target.ItemHolder.Item.IsSelectable)
                {
                    SelectSlot(target);
                    GameManager.LevelManager.Player.UseItem(target.ItemHolder);
                }
                else
                {
                    GameManager.LevelManager.Player.UseItem(target.ItemHolder);
                }

                // A holder left with an amount of zero after use is cleared, so the slot shows as
                // empty.
                if (target.ItemHolder.Amount == 0) target.ItemHolder = null;
            }
            target.UpdateView();
        }

        public void SelectSlot(QuickSlotViewController selectedSlotView = null)
        {
            ActiveSlotView = selectedSlotView;
            for (int i = 0; i < QuickSlots.Count; i++)
            {
                // Passing null, which is the default, deselects every slot and clears
                // ActiveSlotView.
                QuickSlots[i].Selected = (QuickSlots[i] == selectedSlotView);
                QuickSlots[i].UpdateView();
            }
        }

        private void Update()
        {
            if (_needUpdate)
            {
                QuickSlotsGrid.Reposition();
                _needUpdate = false;
            }
        }
    }
}
