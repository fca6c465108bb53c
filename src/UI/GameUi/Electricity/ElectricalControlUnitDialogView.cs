/*
 * Dialog that shows a control unit's id and four gauges: fuel level, fuel consumption, produced
 * power and power consumption. Each gauge is a current-to-maximum ratio written into a sprite fill
 * and a label, with the figures taken from the unit and its fuel and power managers.
 * SetDataContext must be called first, since OnUpdate skips all refreshes while no unit is set;
 * after that, the gauges refresh every three seconds.
 */
using Assets.Scripts.Controllers.World.Technics;
using Assets.Scripts.Models.Interactive.Electricity.ControlUnit;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.Electricity
{
    public class ElectricalControlUnitDialogView : UiBaseDialogView
    {
        public GameObject CloseButton;
        public UILabel Title;
        public UILabel Idlabel;

        /// <summary>
        /// Latest fuel ratio, from 0 to 1 as the Range attribute marks it in the inspector; it is
        /// recomputed on each refresh.
        /// </summary>
        [Range(0f, 1f)] public float FuelLevelProgress;
        public UISprite FuelLevelProgressSprite;
        public UILabel FuelLevelLabel;

        [Range(0f, 1f)] public float FuelConsumptionProgress;
        public UISprite FuelConsumptionProgressSprite;
        public UILabel FuelConsumptionLabel;

        [Range(0f, 1f)] public float ProducePowerProgress;
        public UISprite ProducePowerProgressSprite;
        public UILabel ProducePowerLabel;

        [Range(0f, 1f)] public float PowerConsumptionProgress;
        public UISprite PowerConsumptionProgressSprite;
        public UILabel PowerConsumptionLabel;

        private ElectricalControlUnitInteractive _controlUnit;
        private ElectricityManager _manager;

        /// <summary>
        /// Countdown that starts at 0, so the first update after a unit is set refreshes at once,
        /// and later ones come every _updateTime seconds.
        /// </summary>
        private float _updateTimer = 0f;
        private float _updateTime = 3f;

        protected override void OnInitialize()
        {
            UIEventListener.Get(CloseButton).onClick += OnCloseButtonClicked;
        }

        public override void OnUpdate(float deltaTime)
        {
            if (Initialized && _controlUnit != null)
            {
                _updateTimer -= deltaTime;

                if (_updateTimer <= 0)
                {
                    // Adding the period instead of resetting carries the overshoot over: from 0
                    // with a 0.2 s frame, the timer goes to -0.2, refreshes, and becomes 2.8.
                    _updateTimer += _updateTime;

                    UpdateFuelLevel();
                    UpdateFuelConsumption();
                    UpdateProducePower();
                    UpdatePowerConsumption();
                }
            }
        }

        private void UpdateFuelLevel()
        {
            var current = _controlUnit.FuelEcuManager.CurrentFuel;
            var max = _controlUnit.FuelEcuManager.MaxFuel;
            // For example, 30 fuel out of 120 gives a fill of 0.25 and the label 30/120.
            FuelLevelProgress = current/max;
            FuelLevelProgressSprite.fillAmount = FuelLevelProgress;
            FuelLevelLabel.text = string.Format("{0}/{1}", current, max);
        }

        private void UpdateFuelConsumption()
        {
            var current = _controlUnit.PowerEcuManager.CurrentFuelConsumptionPerHour;
            var max = _controlUnit.PowerEcuManager.MaxFuelConsumption;
            // Hourly consumption of the running generators against the sum over all connected
            // ones.
            FuelConsumptionProgress = current/max;
            FuelConsumptionProgressSprite.fillAmount = FuelConsumptionProgress;
            FuelConsumptionLabel.text = string.Format("{0}/{1}", current, max);
        }

        private void UpdateProducePower()
        {
            var current = _controlUnit.PowerEcuManager.CurrentProducePower;
            var max = _controlUnit.PowerEcuManager.MaxProducePower;
            // Output of the running generators against the total capacity of all connected
            // generators.
            ProducePowerProgress = current/max;
            ProducePowerProgressSprite.fillAmount = ProducePowerProgress;
            ProducePowerLabel.text = string.Format("{0}/{1}", current, max);
        }

        private void UpdatePowerConsumption()
        {
            var current = _controlUnit.CurrentPowerConsumption;
            var max = _controlUnit.MaxPowerConsumption;
            PowerConsumptionProgress = current/max;
            PowerConsumptionProgressSprite.fillAmount = PowerConsumptionProgress;
            PowerConsumptionLabel.text = string.Format("{0}/{1}", current, max);
        }

        public void SetDataContext(ElectricalControlUnitInteractive ecu, ElectricityManager manager)
        {
            _controlUnit = ecu;
            _manager = manager;

            // The title comes from the localization table, while the id label shows the unit's raw
            // id.
            Title.text = Localization.Get("ui-electrical_control_unit");
            Idlabel.text = _controlUnit.Id;
        }

        public override void OnClose()
        {
            UIEventListener.Get(CloseButton).onClick -= OnCloseButtonClicked;
        }

        private void OnCloseButtonClicked(GameObject go)
        {
            Close();
        }
    }
}
