/*
 * Drives a lamp that draws power from one switch on a control unit's circuit. Init takes the
 * consumption from the item, turns the light off and registers the consumer with the electricity
 * manager. The light follows switch toggles through OnParentSwitchStateChanged, and Update
 * corrects it each frame against the unit's state. Only the link is saved, as the switch's LineId
 * or "none", and on load OnChangeSwitch relinks the consumer to the switch with that id.
 */
namespace Assets.Scripts.Models.Interactive.Electricity
{
    using Assets.Scripts.Controllers;
    using Assets.Scripts.Controllers.Characters.PlayerControllers;
    using Assets.Scripts.Controllers.World.Technics;
    using Assets.Scripts.Models.Interactive.Electricity.ControlUnit;
    using Assets.Scripts.Models.Interactive.Interfaces;
    using Assets.Scripts.Models.Items;
    using Assets.Scripts.Models.SaveModels.NewSaveSystem;
    using Assets.Scripts.Models.SaveModels.NewSaveSystem.Electricity;
    using Assets.Scripts.UI.GameUi.Electricity;
    using UnityEngine;

    public class ElectricConsumer : BaseSceneObject, IBaseInteractive
    {
        public LampController LampController;
        public ElectricSwitchInteractive ParentSwitch;
        public float Consumption;

        private GameManager _gameManager;
        private ElectricityManager _electricityManager;
        private bool _isTurnedOn;
        private Transform _oldParentTransform;
        private bool _isInitialized;
        private bool _isUsing = false;

        /// <summary>
        /// The setter drives the lamp on every assignment, even when the value does not change.
        /// </summary>
        public bool IsTurnedOn
        {
            get
            {
                return _isTurnedOn;
            }

            set
            {
                _isTurnedOn = value;
                SwitchLight(_isTurnedOn);
            }
        }

        public ItemConstructionCustom Item { get; private set; }

        /// <summary>
        /// Only the switch link is saved; an unlinked consumer stores "none".
        /// </summary>
        public override BaseSceneSaveModel GetModel()
        {
            var model = new ElectricConsumerSaveModel();
            model.SwitchId = ParentSwitch != null ? ParentSwitch.LineId : "none";
            return model;
        }

        /// <summary>
        /// Needs Init to have run, because the switch lookup uses the electricity manager. An id
        /// that matches no switch leaves ParentSwitch unchanged.
        /// </summary>
        public override void SetModel(BaseSceneSaveModel saveModel)
        {
            var consumerModel = (ElectricConsumerSaveModel)saveModel;
            if (consumerModel.SwitchId != "none")
            {
                var foundSwitch = _electricityManager.GetSwitchById(consumerModel.SwitchId);
                if (foundSwitch != null)
                {
                    OnChangeSwitch(foundSwitch);
                }
            }
            else
            {
                ParentSwitch = null;
            }
        }

        public void Init(GameManager gameManager, ItemConstructionCustom item)
        {
            _gameManager = gameManager;
            _electricityManager = gameManager.LevelManager.ElectricityManager;
            MainGameObject = gameObject;

            Item = item;
            Consumption = Item.PowerConsumption;
            LampController.LightOff();
            _electricityManager.Consumers.Add(this);
            _isInitialized = true;
        }

        /// <summary>
        /// Corrects the light each frame: if it is on while the switch is enabled and the unit
        /// lacks fuel or power, it turns off; if it is off while the switch is enabled and the unit
        /// is Working, it turns on. A disabled switch or a unit in state None changes nothing here.
        /// </summary>
        private void Update()
        {
            if (_isInitialized && ParentSwitch != null && ParentSwitch.ParentEcu != null)
            {
                if (_isTurnedOn)
                {
                    if (ParentSwitch.Enabled && (ParentSwitch.ParentEcu.State == EcuState.NotEnoughFuel || ParentSwitch.ParentEcu.State == EcuState.NotEnoughPower))
                    {
                        IsTurnedOn = false;
                    }
                }
                else if (ParentSwitch.Enabled && ParentSwitch.ParentEcu.State == EcuState.Working)
                {
                    IsTurnedOn = true;
                }
            }
        }

        /// <summary>
        /// Follows the switch without checking the unit; if the unit is not Working, Update turns
        /// the light back off on the next frame.
        /// </summary>
        public void OnParentSwitchStateChanged(ElectricSwitchInteractive switcher)
        {
            IsTurnedOn = switcher.Enabled;
        }

        public void OnLineIdChanged(string newLineId)
        {
        }

        /// <summary>
        /// Relinking to the same switch does nothing. The consumer leaves the old switch first, so
        /// its consumption leaves the old line before it is added to the new one. newSwitch must
        /// not be null.
        /// </summary>
        public void OnChangeSwitch(ElectricSwitchInteractive newSwitch)
        {
            if (ParentSwitch != newSwitch)
            {
                if (ParentSwitch != null)
                {
                    ParentSwitch.RemoveConsumer(this);
                }

                ParentSwitch = newSwitch;
                ParentSwitch.AddConsumer(this);
            }
        }

        #region HANDLERS

        public bool OneTimeUse { get; set; }
        public GameObject MainGameObject { get; set; }
        public int GlobalId { get; set; }

        public bool Use(PlayerViewController pvc = null)
        {
            var dialogView = _gameManager.DisplayManager.ShowDialogView("ElectricConsumerDialogView") as ElectricConsumerDialogView;
            if (dialogView != null)
            {
                dialogView.SetDataContext(this, _electricityManager);
            }
            return true;
        }

        #endregion

        public bool IsUsing()
        {
            _isUsing = false;
            return _isUsing;
        }

        private void SwitchLight(bool isTurnedOn)
        {
            if (isTurnedOn)
            {
                LampController.LightOn();
            }
            else
            {
                LampController.LightOff();
            }
        }

        /// <summary>
        /// Called by ConstructionCustomObject before its GameObject is destroyed. It unregisters
        /// the consumer and, if linked, takes its consumption off the switch's line.
        /// </summary>
        public void SelfDestroy()
        {
            _electricityManager.Consumers.Remove(this);
            if (ParentSwitch != null) ParentSwitch.RemoveConsumer(this);
        }
    }
}
