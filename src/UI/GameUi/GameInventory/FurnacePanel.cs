/*
 * Furnace UI: shows fuel, source and output inventory panels plus conversion and fuel status
 * widgets, and relays Start and Stop clicks to the bound IStartable. SetConverterObject must bind
 * that object before Refresh or any click, since both read its work status. UpdateConversionStatus
 * shows only the button opposite to the current running state and turns work particles on while
 * the object runs. Click handlers added in OnInitialize are removed in OnDestroy.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Interactive.Interfaces;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory {
    public class FurnacePanel : ItemConvertPanel {

        public InventorySlotsPanel FuelInventoryPanel;
        public InventorySlotsPanel SourceInventoryPanel;
        public InventorySlotsPanel OutputInventoryPanel;
        public ItemConvertStatusWidget ConvertStatusWidget;
        public ItemConvertFuelStatusWidget FuelStatusWidget;
        public GameObject StartConvertButton;
        public GameObject StopConvertButton;
        public ParticleSystem OnWorkParticles;

        private IStartable _currentObject;

        protected override void OnInitialize() {
            UIEventListener.Get(StartConvertButton).onClick += StartConvert;
            UIEventListener.Get(StopConvertButton).onClick += StopConvert;
            FuelInventoryPanel.Init(GameManager);
            SourceInventoryPanel.Init(GameManager);
            OutputInventoryPanel.Init(GameManager);
            ConvertStatusWidget.Initialize(GameManager);
            FuelStatusWidget.Initialize(GameManager);
        }

        /// <summary>
        /// Each click refreshes right away so the buttons reflect the new running state.
        /// </summary>
        public override void StartConvert(GameObject go) {
            _currentObject.StartAction();
            Refresh();
        }

        public override void StopConvert(GameObject go) {
            _currentObject.StopAction();
            Refresh();
        }

        /// <summary>
        /// Points both status widgets at the object and syncs the buttons at once.
        /// </summary>
        public override void SetConverterObject(IStartable mainObject) {
            _currentObject = mainObject;
            ConvertStatusWidget.SetStatusData(_currentObject);
            FuelStatusWidget.SetStatusData(_currentObject);
            UpdateConversionStatus();
        }

        public override void SetInventories(Inventory fuelInventory, Inventory inputInventory, Inventory outputInventory) {
            FuelInventoryPanel.SetInventory(fuelInventory);
            SourceInventoryPanel.SetInventory(inputInventory);
            OutputInventoryPanel.SetInventory(outputInventory);
        }

        /// <summary>
        /// Redraws all three inventories before syncing the buttons.
        /// </summary>
        public override void Refresh() {
            FuelInventoryPanel.Refresh();
            SourceInventoryPanel.Refresh();
            OutputInventoryPanel.Refresh();
            UpdateConversionStatus();
        }

        private void UpdateConversionStatus() {
            bool onWork = _currentObject.GetWorkStatus().OnProgress;
            OnWorkParticles.enableEmission = onWork;
            StartConvertButton.SetActive(!onWork);
            StopConvertButton.SetActive(onWork);
        }

        /// <summary>
        /// Unsubscribing stops the button listeners from calling into a destroyed panel.
        /// </summary>
        private void OnDestroy() {
            UIEventListener.Get(StartConvertButton).onClick -= StartConvert;
            UIEventListener.Get(StopConvertButton).onClick -= StopConvert;
        }
    }
}
