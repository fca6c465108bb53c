/*
 * Well UI: a source and an output inventory panel, one conversion status widget, and Start and
 * Stop buttons relayed to the bound IStartable. It has no fuel slot, so SetInventories ignores the
 * fuel inventory passed in. SetConverterObject must run before Refresh or any click, since both
 * read the object's work status; only the button opposite to the current running state is shown.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Interactive.Interfaces;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory {
    public class WellPanel : ItemConvertPanel {

        public InventorySlotsPanel SourceInventoryPanel;
        public InventorySlotsPanel OutputInventoryPanel;
        public ItemConvertStatusWidget ConvertStatusWidget;
        public GameObject StartConvertButton;
        public GameObject StopConvertButton;

        private IStartable _currentObject;

        protected override void OnInitialize() {
            UIEventListener.Get(StartConvertButton).onClick += StartConvert;
            UIEventListener.Get(StopConvertButton).onClick += StopConvert;
            SourceInventoryPanel.Init(GameManager);
            OutputInventoryPanel.Init(GameManager);
            ConvertStatusWidget.Initialize(GameManager);
        }

        /// <summary>
        /// A Start click can leave the well stopped when nothing can be converted; the refresh then
        /// keeps Start visible.
        /// </summary>
        public override void StartConvert(GameObject go) {
            _currentObject.StartAction();
            Refresh();
        }

        public override void StopConvert(GameObject go) {
            _currentObject.StopAction();
            Refresh();
        }

        public override void SetConverterObject(IStartable mainObject) {
            _currentObject = mainObject;
            ConvertStatusWidget.SetStatusData(_currentObject);
            UpdateConversionStatus();
        }

        /// <summary>
        /// fuelInventory is not used; WellInteractive passes null.
        /// </summary>
        public override void SetInventories(Inventory fuelInventory, Inventory inputInventory, Inventory outputInventory) {
            SourceInventoryPanel.SetInventory(inputInventory);
            OutputInventoryPanel.SetInventory(outputInventory);
        }

        public override void Refresh() {
            SourceInventoryPanel.Refresh();
            OutputInventoryPanel.Refresh();
            UpdateConversionStatus();
        }

        private void UpdateConversionStatus() {
            bool onWork = _currentObject.GetWorkStatus().OnProgress;

            StartConvertButton.SetActive(!onWork);
            StopConvertButton.SetActive(onWork);
        }

        /// <summary>
        /// Removes the click handlers added in OnInitialize.
        /// </summary>
        private void OnDestroy() {
            UIEventListener.Get(StartConvertButton).onClick -= StartConvert;
            UIEventListener.Get(StopConvertButton).onClick -= StopConvert;
        }
    }
}
