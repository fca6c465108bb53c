/*
 * Campfire form of the item convert panel: it shows fuel, source and output slots, the cook and
 * fuel status widgets, and start and stop buttons that drive the bound startable object.
 * SetConverterObject has to run before Refresh or the buttons, since the status update reads from
 * that object. Use on the campfire binds the inventories and refreshes the panel.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class CampfirePanel : ItemConvertPanel
    {
        public InventorySlotsPanel FuelInventoryPanel;
        public InventorySlotsPanel SourceInventoryPanel;
        public InventorySlotsPanel OutputInventoryPanel;
        public ItemConvertStatusWidget ConvertStatusWidget;
        public ItemConvertFuelStatusWidget FuelStatusWidget;
        public GameObject StartConvertButton;
        public GameObject StopConvertButton;
        public ParticleSystem OnWorkParticles;
        private IStartable _currentObject;

        /// <summary>
        /// The button subscriptions added here are removed again in OnDestroy; the three slot
        /// panels and two widgets get the GameManager.
        /// </summary>
        protected override void OnInitialize()
        {
            UIEventListener.Get(StartConvertButton).onClick += StartConvert;
            UIEventListener.Get(StopConvertButton).onClick += StopConvert;
            FuelInventoryPanel.Init(GameManager);
            SourceInventoryPanel.Init(GameManager);
            OutputInventoryPanel.Init(GameManager);
            ConvertStatusWidget.Initialize(GameManager);
            FuelStatusWidget.Initialize(GameManager);
        }

        /// <summary>
        /// Refreshes after starting, so the buttons show whether it really started; with no wood it
        /// stays stopped and Start stays visible.
        /// </summary>
        public override void StartConvert(GameObject go)
        {
            _currentObject.StartAction();
            Refresh();
        }

        public override void StopConvert(GameObject go)
        {
            _currentObject.StopAction();
            Refresh();
        }

        /// <summary>
        /// Binds both widgets to the object's shared status and sets the buttons to match it.
        /// </summary>
        public override void SetConverterObject(IStartable mainObject)
        {
            _currentObject = mainObject;
            ConvertStatusWidget.SetStatusData(_currentObject);
            FuelStatusWidget.SetStatusData(_currentObject);
            UpdateConversionStatus();
        }

        public override void SetInventories(Inventory fuelInventory, Inventory inputInventory,
            Inventory outputInventory)
        {
            FuelInventoryPanel.SetInventory(fuelInventory);
            SourceInventoryPanel.SetInventory(inputInventory);
            OutputInventoryPanel.SetInventory(outputInventory);
        }

        public override void Refresh()
        {
            FuelInventoryPanel.Refresh();
            SourceInventoryPanel.Refresh();
            OutputInventoryPanel.Refresh();
            UpdateConversionStatus();
        }

        /// <summary>
        /// Exactly one of Start and Stop is visible, and work particles emit only while running.
        /// </summary>
        private void UpdateConversionStatus()
        {
            ItemProcessStatus processStatus = _currentObject.GetWorkStatus();
            OnWorkParticles.enableEmission = processStatus.OnProgress;
            StartConvertButton.SetActive(!processStatus.OnProgress);
            StopConvertButton.SetActive(processStatus.OnProgress);
        }

        /// <summary>
        /// Drops the click handlers so the listeners no longer call into a destroyed panel.
        /// </summary>
        private void OnDestroy()
        {
            UIEventListener.Get(StartConvertButton).onClick -= StartConvert;
            UIEventListener.Get(StopConvertButton).onClick -= StopConvert;
        }
    }
}
