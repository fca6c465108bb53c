/*
 * Runs one electrical control unit that ties switches, fuel tanks and generators into a single
 * circuit. Init must run first: it builds the lists, creates the power and fuel managers around
 * this unit, picks a free id and registers the unit with the electricity manager, and until then
 * Update does nothing. Linked switches report their toggles through OnStateChanged, which moves
 * CurrentPowerConsumption up or down and raises OnPowerConsumptionChanged. Tapping the unit
 * switches it between Working and NotEnoughPower, and ChangeStateTo keeps MainSwitch, the mesh
 * colour and StateChanged subscribers in step with each state change.
 */
namespace Assets.Scripts.Models.Interactive.Electricity.ControlUnit
{
    using System;
    using System.Collections.Generic;
    using Assets.Scripts.Controllers;
    using Assets.Scripts.Controllers.Characters.PlayerControllers;
    using Assets.Scripts.Controllers.World.Base;
    using Assets.Scripts.Controllers.World.Technics;
    using Assets.Scripts.Models.Interactive.Interfaces;
    using Assets.Scripts.Models.SaveModels.NewSaveSystem;
    using Assets.Scripts.Models.SaveModels.NewSaveSystem.Electricity;
    using Assets.Scripts.UI.GameUi.Electricity;
    using UnityEngine;

    /// <summary>
    /// The state is saved as its int value and cast back on load, so reordering or inserting
    /// members changes what existing saves mean.
    /// </summary>
    public enum EcuState
    {
        None,
        NotEnoughFuel,
        NotEnoughPower,
        Working
    }

    public class ElectricalControlUnitInteractive : BaseSceneObject, IInitializable, IBaseInteractive,
        ILongTapInteractive
    {
        public MeshRenderer EcuMeshRenderer;
        public string Id;
        public bool MainSwitch;
        /// <summary>
        /// A running total that only RefreshPowerConsumption changes, so it is saved and restored
        /// rather than recomputed from the switches.
        /// </summary>
        public float CurrentPowerConsumption;
        /// <summary>
        /// Changes only through ChangeStateTo, which also updates MainSwitch, the colour and
        /// StateChanged listeners.
        /// </summary>
        public EcuState State { get; private set; }

        /// <summary>
        /// Sums Consumption over every linked switch whether or not it is enabled, so switches of
        /// 60 W and 40 W give 100 W even when both are off. With no switches the result is 0.
        /// </summary>
        public float MaxPowerConsumption
        {
            get
            {
                var result = 0f;
                foreach (var connectedSwitch in ConnectedSwitches)
                {
                    result += connectedSwitch.Consumption;
                }

                return result;
            }
        }

        public PowerEcuManager PowerEcuManager;
        public FuelEcuManager FuelEcuManager;
        public List<GasGeneratorInteractive> ConnectedGenerators;
        public List<FuelTankInteractive> ConnectedFuelTanks;
        public List<ElectricSwitchInteractive> ConnectedSwitches;

        /// <summary>
        /// RefreshPowerConsumption invokes this without a null check, so a subscriber has to be
        /// attached before any linked switch is toggled.
        /// </summary>
        public Action<float> OnPowerConsumptionChanged;
        public Action<EcuState> StateChanged;

        private GameManager _gameManager;
        private ElectricityManager _electricityManager;
        private bool _isInitialized;

        /// <summary>
        /// Links to switches and generators are not stored here; those objects save this Id as
        /// their EcuId and relink on load.
        /// </summary>
        public override BaseSceneSaveModel GetModel()
        {
            var model = new ElectricalControlUnitSaveModel();
            model.Id = Id;
            model.State = (int)State;
            model.Position = transform.localPosition;
            model.Rotation = transform.localEulerAngles;
            model.CurrentPowerConsumption = CurrentPowerConsumption;
            return model;
        }

        /// <summary>
        /// A model of any other type is ignored. ChangeStateTo only acts if the saved state differs
        /// from the current one, so loading None onto a fresh unit leaves the colour set by Init.
        /// </summary>
        public override void SetModel(BaseSceneSaveModel saveModel)
        {
            var ecuModel = saveModel as ElectricalControlUnitSaveModel;
            if (ecuModel != null)
            {
                Id = ecuModel.Id;
                ChangeStateTo((EcuState)ecuModel.State);
                transform.localPosition = ecuModel.Position;
                transform.localEulerAngles = ecuModel.Rotation;
                CurrentPowerConsumption = ecuModel.CurrentPowerConsumption;
            }
        }

        /// <summary>
        /// Must run before Update, Use or any Add method, because the managers and lists they use
        /// are created here.
        /// </summary>
        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
            _electricityManager = gameManager.LevelManager.ElectricityManager;
            ConnectedSwitches = new List<ElectricSwitchInteractive>();
            ConnectedFuelTanks = new List<FuelTankInteractive>();
            ConnectedSwitches = new List<ElectricSwitchInteractive>();

            PowerEcuManager = new PowerEcuManager(this);
            FuelEcuManager = new FuelEcuManager(this);
            // The id is "ECU " plus the millisecond part of the current time, for example "ECU
            // 437", counted up past the numbers other units already use. Saved switches and
            // generators find their unit by this id.
            var idNumber = DateTime.UtcNow.Millisecond;
            while (_electricityManager.GetEcuById("ECU " + idNumber) != null)
            {
                idNumber++;
            }

            Id = "ECU " + idNumber;

            MainGameObject = gameObject;
            // The unit registers only after its id is chosen, so the id search above never finds
            // the unit itself.
            _electricityManager.ControlUnits.Add(this);

            // On a fresh unit State is still None at this point, so the mesh turns gray.
            SwitchButtonColor(State);

            _isInitialized = true;
        }

        private void Update()
        {
            // FuelEcuManager is null until Init has run.
            if (_isInitialized)
            {
                FuelEcuManager.ManualUpdate();
            }
        }

        #region HANDLERS

        public GameObject MainGameObject { get; set; }
        public int GlobalId { get; set; }
        public bool OneTimeUse { get; set; }

        /// <summary>
        /// From NotEnoughFuel or NotEnoughPower this starts the unit, and from Working it stops it.
        /// In state None nothing changes. Returns true in every case.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            switch (State)
            {
                case EcuState.NotEnoughFuel:
                case EcuState.NotEnoughPower:
                    {
                        MainSwitch = true;
                        // The power manager is given the current load before the state becomes
                        // Working, so StateChanged listeners run after the generators have been
                        // arranged.
                        PowerEcuManager.OptimizeProducePower(CurrentPowerConsumption);
                        ChangeStateTo(EcuState.Working);
                    }
                    break;
                case EcuState.Working:
                    {
                        MainSwitch = false;
                        // The state changes before the generators are disabled, so listeners still
                        // see the generators' earlier status when StateChanged fires.
                        ChangeStateTo(EcuState.NotEnoughPower);
                        PowerEcuManager.DisableAllGenerators();
                    }
                    break;
            }

            return true;
        }

        public void AddFuelTank(FuelTankInteractive newFuelTankInteractive)
        {
            // The tank is pointed at this unit before the fuel manager takes it over.
            newFuelTankInteractive.ParentEcu = this;
            FuelEcuManager.AddFuelTank(newFuelTankInteractive);
        }

        public void RemoveFuelTank(FuelTankInteractive removableFuelTankInteractive)
        {
            FuelEcuManager.RemoveFuelTank(removableFuelTankInteractive);
        }

        public void AddGenerator(GasGeneratorInteractive newGenerator)
        {
            // The generator is pointed at this unit before the power manager takes it over.
            newGenerator.ParentEcu = this;
            PowerEcuManager.AddGenerator(newGenerator);
        }

        public void RemoveGenerator(GasGeneratorInteractive removableGenerator)
        {
            PowerEcuManager.RemoveGenerator(removableGenerator);
        }

        public void AddSwitch(ElectricSwitchInteractive newSwitch)
        {
            // LineId is the unit id, the first index from the switch count up that no linked
            // switch uses, then a literal "1". For "ECU 437" with two switches already linked, it
            // is "ECU 437_21". This overwrites any LineId the switch had. Consumers save this
            // LineId to find their switch again.
            var lineIndex = ConnectedSwitches.Count;
            while (ConnectedSwitches.Exists(s => s.LineId == $"{Id}_{lineIndex}1"))
            {
                lineIndex++;
            }

            newSwitch.LineId = $"{Id}_{lineIndex}1";
            newSwitch.ParentEcu = this;
            // Only later toggles reach RefreshPowerConsumption; a switch that is already enabled
            // when linked adds nothing to CurrentPowerConsumption here.
            newSwitch.OnStateChanged += OnSwitchStateChanged;
            ConnectedSwitches.Add(newSwitch);
        }

        public void RemoveSwitch(ElectricSwitchInteractive removableSwitch)
        {
            // Unsubscribing first stops this unit from reacting to the switch once it has left the
            // list.
            removableSwitch.OnStateChanged -= OnSwitchStateChanged;
            ConnectedSwitches.Remove(removableSwitch);
        }

        public bool TryGetFuel(float fuelConsumption)
        {
            return true;
        }

        private void OnSwitchStateChanged(ElectricSwitchInteractive changedSwitch)
        {
            RefreshPowerConsumption(changedSwitch);
        }

        /// <summary>
        /// Adds or subtracts the switch's Consumption as it is at that moment. Starting from 0 W,
        /// enabling a 60 W switch gives 60 W, and disabling it again gives 0 W.
        /// </summary>
        private void RefreshPowerConsumption(ElectricSwitchInteractive changedSwitch)
        {
            if (changedSwitch.Enabled)
            {
                CurrentPowerConsumption += changedSwitch.Consumption;
            }
            else
            {
                CurrentPowerConsumption -= changedSwitch.Consumption;
            }

            OnPowerConsumptionChanged(CurrentPowerConsumption);
        }

        #endregion

        #region InteractHandlers

        /// <summary>
        /// Opens the unit's dialog by name; if the view shown is not an
        /// ElectricalControlUnitDialogView, nothing is bound.
        /// </summary>
        public void ByLongTapUse()
        {
            var dialogView = _gameManager.DisplayManager.ShowDialogView("ECUDialogView")
                as ElectricalControlUnitDialogView;
            if (dialogView != null)
            {
                dialogView.SetDataContext(this, _electricityManager);
            }
        }

        #endregion

        /// <summary>
        /// Setting the current state again does nothing: no recolour and no event. NotEnoughPower
        /// forces MainSwitch off and Working forces it on, while None and NotEnoughFuel leave it as
        /// it is.
        /// </summary>
        public void ChangeStateTo(EcuState newState)
        {
            if (State != newState)
            {
                State = newState;
                if (newState == EcuState.NotEnoughPower)
                {
                    MainSwitch = false;
                }

                if (newState == EcuState.Working)
                {
                    MainSwitch = true;
                }

                SwitchButtonColor(State);

                if (StateChanged != null)
                {
                    StateChanged(State);
                }
            }
        }

        /// <summary>
        /// Renderer.material gives this renderer its own material instance, so each unit is
        /// coloured separately: gray None, yellow no fuel, red no power, green working.
        /// </summary>
        private void SwitchButtonColor(EcuState state)
        {
            switch (state)
            {
                case EcuState.None: EcuMeshRenderer.material.color = Color.gray; break;
                case EcuState.NotEnoughFuel: EcuMeshRenderer.material.color = Color.yellow; break;
                case EcuState.NotEnoughPower: EcuMeshRenderer.material.color = Color.red; break;
                case EcuState.Working: EcuMeshRenderer.material.color = Color.green; break;
            }
        }
    }
}
