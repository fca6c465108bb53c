/*
 * Shows a garden bed's inventory with a Plant button and a view of the current plant. SetGardenBed
 * must bind a bed first, because OnUpdate does nothing without one. Each update shows the plant
 * view while a plant exists, and the Plant button when none does.
 */
namespace Assets.Scripts.UI.GameUi.Farming
{
    using Controllers.World.Farming;
    using GameInventory;
    using UnityEngine;

    public class GardenBedPanel : InventorySlotsPanel
    {
        private GardenBedController _gardenBed;

        public GameObject PlantButton;

        public CurrentPlantView PlantView;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            UIEventListener.Get(PlantButton).onClick += OnPlantClicked;
        }

        /// <summary>
        /// Initialises the plant view and binds the bed's inventory to this panel.
        /// </summary>
        public void SetGardenBed(GardenBedController gardenBed)
        {
            _gardenBed = gardenBed;
            PlantView.Init(gardenBed);
            SetInventory(_gardenBed.MainInventory);
        }

        private void OnPlantClicked(GameObject go)
        {
            _gardenBed.PlantSeed();
            PlantView.UpdateInfo();
        }

        public override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);
            if (!gameObject.activeInHierarchy || _gardenBed == null) return;
            if (_gardenBed.CurrentPlant != null)
            {
                // The button is hidden only while growing; the view is shown whenever a plant
                // exists.
                if (!_gardenBed.IsGrowUpFinished && PlantButton.activeSelf) PlantButton.SetActive(false);

                if (!PlantView.gameObject.activeSelf) PlantView.gameObject.SetActive(true);
            }
            else
            {
                if (PlantView.gameObject.activeSelf) PlantView.gameObject.SetActive(false);
                if (!PlantButton.activeSelf) PlantButton.SetActive(true);
            }
        }
    }
}
