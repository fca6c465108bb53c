/*
 * Shows a fuel tank's source and destination inventories with a popup list of control unit ids for
 * choosing the unit it feeds. OnInitialize must run before SetDataContext. SetDataContext rebuilds
 * the list, preselects the tank's current unit and binds and redraws both inventory panels. A
 * later selection change links the tank to the chosen unit.
 */
namespace Assets.Scripts.UI.GameUi.Electricity
{
    using Controllers.World.Technics;
    using GameInventory;
    using Models.Interactive.Electricity;
    using UiBaseControllers;
    using UnityEngine;

    public class FuelTankPanel : UiBasePanelView
    {
        private ElectricityManager _manager;

        private bool _refreshListFlag;

        public InventorySlotsPanel SourceInventoryPanel;

        public InventorySlotsPanel DestinationInventoryPanel;

        public UIPopupList PopupList;

        public UILabel SelectedItemLabel;

        private FuelTankInteractive _fuelTankInteractive;

        protected override void OnInitialize()
        {
            EventDelegate.Set(PopupList.onChange, OnSelectionChanged);
            SourceInventoryPanel.Init(GameManager);
            DestinationInventoryPanel.Init(GameManager);
        }

        public void SetDataContext(FuelTankInteractive dataContext, ElectricityManager manager)
        {
            _fuelTankInteractive = dataContext;
            _manager = manager;
            RefreshList();
            // The unit is preselected only if its id is still listed; turning off UILocalize lets
            // the label show the raw id.
            if (_fuelTankInteractive.ParentEcu != null && PopupList.items.Contains(_fuelTankInteractive.ParentEcu.Id))
            {
                SelectedItemLabel.GetComponent<UILocalize>().enabled = false;
                SelectedItemLabel.text = _fuelTankInteractive.ParentEcu.Id;
                PopupList.value = _fuelTankInteractive.ParentEcu.Id;
            }

            SetInventories();
            _fuelTankInteractive.SourceInventory.ChangedAndNeedsRefresh = true;
            _fuelTankInteractive.DestinationInventory.ChangedAndNeedsRefresh = true;
            Refresh();
        }

        public void SetInventories()
        {
            SourceInventoryPanel.SetInventory(_fuelTankInteractive.SourceInventory);
            DestinationInventoryPanel.SetInventory(_fuelTankInteractive.DestinationInventory);
        }

        public void Refresh()
        {
            SourceInventoryPanel.Refresh();
            DestinationInventoryPanel.Refresh();
        }

        private void OnSelectionChanged()
        {
            // The first change event after RefreshList is skipped, so setting the value during
            // setup is not taken as a player choice.
            if (_refreshListFlag)
            {
                _refreshListFlag = false;
                return;
            }

            // Comparing with the label avoids relinking to the unit already shown.
            if (SelectedItemLabel.text != PopupList.value)
            {
                var ecu = _manager.GetEcuById(PopupList.value);
                if (ecu != null)
                {
                    SelectedItemLabel.text = PopupList.value;
                    _fuelTankInteractive.OnEcuChanged(ecu);
                }
            }
        }

        /// <summary>
        /// Rebuilds the items from the manager's ControlUnits ids and sets the skip flag.
        /// </summary>
        private void RefreshList()
        {
            _refreshListFlag = true;
            PopupList.items.Clear();
            var ecuList = _manager.ControlUnits;
            foreach (var ecu in ecuList) PopupList.items.Add(ecu.Id);
        }
    }
}
