/*
 * Builds one slot view per inventory slot and keeps the views in sync with an Inventory.
 * SetInventory sizes the panel from the inventory, creates the slot views under the grid and
 * subscribes to the inventory's change event. Changes reach Refresh through that event or through
 * the ChangedAndNeedsRefresh flag checked in OnUpdate. Refresh detaches holders whose amount has
 * reached zero before redrawing each view.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class InventorySlotsPanel : UiBasePanelView
    {
        public List<InventorySlotViewController> InventorySlotViewControllers;

        public UIGrid SlotsGrid;

        protected Inventory _inventory;
        public int SlotsCount { get; protected set; }
        

        public void SetInventory(Inventory inventory)
        {
            _inventory = inventory;
            // Inventory.Slots must hold at least MaxSlotsAmount entries, since InitSlots indexes
            // it up to SlotsCount - 1.
            SlotsCount = _inventory.MaxSlotsAmount;
            InitSlots();

            _inventory.OnChange += OnInventoryChange;
        }

        private void OnInventoryChange()
        {
            Refresh();
        }

        protected void InitSlots()
        {
            // Destroys the views from any earlier call so that repeated setup does not stack
            // duplicate slots; if the list is null, a new one is created here instead.
            ClearSlots();
            for (int i = 0; i < SlotsCount; i++)
            {
                // Each view is created from the "InventorySlot" resource under the grid, named by
                // index (e.g. Slot_0) and bound to the matching inventory slot.
                GameObject go = GameResourcesManager.AddChildFromReference(SlotsGrid.gameObject, "InventorySlot");
                go.name = "Slot_" + i;
                InventorySlotViewController controller = go.GetComponent<InventorySlotViewController>();
                InventorySlotViewControllers.Add(controller);
                controller.Initialize(GameManager);
                controller.SetInventorySlot(_inventory.Slots[i]);
            }
            // Lays out the new children in the grid.
            SlotsGrid.Reposition();
        }

        private void ClearSlots()
        {
            if (InventorySlotViewControllers != null)
            {
                foreach (InventorySlotViewController controller in InventorySlotViewControllers)
                {
                    Destroy(controller.gameObject);
                }
                InventorySlotViewControllers.Clear();    
            }
            else
            {
                InventorySlotViewControllers = new List<InventorySlotViewController>();
            }
        }

        public virtual void Refresh()
        {
            if (_inventory == null) return;
            for (int i = 0; i < InventorySlotViewControllers.Count; i++)
            {
                // An emptied holder is detached so the view draws an empty slot rather than a zero
                // count.
                if (InventorySlotViewControllers[i].ItemHolder !=null && InventorySlotViewControllers[i].ItemHolder.Amount == 0)
                    InventorySlotViewControllers[i].ItemHolder = null;

                InventorySlotViewControllers[i].UpdateView();
            }
        }

        //==============================================================


        public override void OnUpdate(float deltaTime)
        {
            if (_inventory != null && _inventory.ChangedAndNeedsRefresh)
            {
                // The flag is cleared before refreshing, so one pending change triggers one
                // Refresh.
                _inventory.ChangedAndNeedsRefresh = false;
                Refresh();
            }
        }
        
        //============================================================================
        private void OnDestroy()
        {
            // Unsubscribes so the inventory no longer calls into a destroyed panel.
            if (_inventory != null)
                _inventory.OnChange -= OnInventoryChange;
        }
    }
}
