/*
 * Shows one blood inventory and a start button. A click runs StartAction, which the panel's owner
 * assigns, and does nothing while it is unset. SetInventories binds the inventory and redraws it
 * at once.
 */
namespace Assets.Scripts.UI.GameUi.GameInventory
{
    using System;
    using Controllers.InventoryData;
    using UiBaseControllers;
    using UnityEngine;

    public class BloodClearingStationPanel : UiBasePanelView
    {
        public InventorySlotsPanel BloodInventoryPanel;

        public GameObject StartBloodClearingButton;

        /// <summary>
        /// Set by the owner; null means the button has no effect.
        /// </summary>
        public Action StartAction;

        protected override void OnInitialize()
        {
            UIEventListener.Get(StartBloodClearingButton).onClick += StartBloodClearing;
            BloodInventoryPanel.Init(GameManager);
        }

        public void SetInventories(Inventory bloodInventory)
        {
            BloodInventoryPanel.SetInventory(bloodInventory);
            BloodInventoryPanel.Refresh();
        }

        private void StartBloodClearing(GameObject go)
        {
            if (StartAction != null) StartAction();
        }

        public void Refresh()
        {
            BloodInventoryPanel.Refresh();
        }
    }
}
