/*
 * Sits between one control unit and any number of consumers, and carries their summed consumption
 * as one line. Init registers the switch, gives it a placeholder LineId and reads its hit points
 * from the ConstructionCustomObject on the same object; linking to a unit through AddSwitch then
 * replaces that LineId. A tap toggles Enabled only while the switch is linked, and OnStateChanged
 * carries the toggle to both the unit and the consumers. Hits lower the hit points, and at zero or
 * below the switch unregisters and has its construction piece destroyed.
 */
namespace Assets.Scripts.Models.Interactive.Electricity
{
    using System;
    using System.Collections.Generic;
    using Assets.Scripts.Controllers;
    using Assets.Scripts.Controllers.Characters.PlayerControllers;
    using Assets.Scripts.Controllers.World.Base;
    using Assets.Scripts.Controllers.World.Technics;
    using Assets.Scripts.Models.Interactive.Electricity.ControlUnit;
    using Assets.Scripts.Models.Interactive.Interfaces;
    using Assets.Scripts.Models.Items;
    using Assets.Scripts.Models.MapConstructions;
    using Assets.Scripts.Models.SaveModels.NewSaveSystem;
    using Assets.Scripts.Models.SaveModels.NewSaveSystem.Electricity;
    using Assets.Scripts.UI.GameUi.Electricity;
    using UnityEngine;

    public class ElectricSwitchInteractive : BaseSceneObject, IInitializable, IBaseInteractive, IHitable, ILongTapInteractive
    {
        public MeshRenderer SwitchRenderer;

        public string ItemName;
        public ElectricalControlUnitInteractive ParentEcu;

        /// <summary>
        /// Must be non-null before AddConsumer or RemoveConsumer is called.
        /// </summary>
        public List<ElectricConsumer> ConnectedConsumers;
        public Action<ElectricSwitchInteractive> OnStateChanged;
        public Action<string> OnIdChanged;
        public string LineId;

        /// <summary>
        /// Kept equal to the sum of linked consumers' Consumption: adding 60 W and 40 W consumers
        /// gives 100 W, and removing the 40 W one leaves 60 W.
        /// </summary>
        public float Consumption; // Watts

        public bool Enabled;

        private float _maxHp;
        private float _hp;

        private GameManager _gameManager;
        private ElectricityManager _electricityManager;

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
            _electricityManager = gameManager.LevelManager.ElectricityManager;
            _electricityManager.Switches.Add(this);
            ParentEcu = null;
            // Uses the switch's position in the registry, so the third switch registered gets
            // "Switch 2".
            LineId = $"Switch {_electricityManager.Switches.IndexOf(this)}";
            SwitchRenderer.material.color = Enabled ? Color.green : Color.red;
            // The hit points are those of the construction piece the switch is placed as.
            var customObject = GetComponent<ConstructionCustomObject>();
            _maxHp = customObject.GetMaxHp();
            _hp = customObject.GetHp();
        }

        /// <summary>
        /// LineId is saved so consumers can find this switch again; EcuId is "none" when the switch
        /// is not linked to a unit.
        /// </summary>
        public override BaseSceneSaveModel GetModel()
        {
            var model = new ElectricSwitchSaveModel();
            model.Position = transform.localPosition;
            model.Rotation = transform.localEulerAngles;
            model.ItemName = ItemName;
            model.LinedId = LineId;
            model.State = Enabled;
            model.EcuId = ParentEcu != null ? ParentEcu.Id : "none";
            return model;
        }

        /// <summary>
        /// Needs Init first for the unit lookup. An EcuId that matches no unit leaves ParentEcu as
        /// it was.
        /// </summary>
        public override void SetModel(BaseSceneSaveModel saveModel)
        {
            var switchModel = saveModel as ElectricSwitchSaveModel;
            if (switchModel != null)
            {
                ItemName = switchModel.ItemName;
                transform.localPosition = switchModel.Position;
                transform.localEulerAngles = switchModel.Rotation;
                LineId = switchModel.LinedId;
                Enabled = switchModel.State;

                if (switchModel.EcuId != "none")
                {
                    var foundEcu = _electricityManager.GetEcuById(switchModel.EcuId);
                    if (foundEcu != null)
                    {
                        foundEcu.AddSwitch(this);
                    }
                }
                else
                {
                    ParentEcu = null;
                }
            }
            else
            {
                Debug.LogError("Wrong model");
            }
            // Runs even for a wrong model, so the colour always matches Enabled.
            SwitchRenderer.material.color = Enabled ? Color.green : Color.red;
        }

        /// <summary>
        /// A consumer already on the list is ignored, so its consumption is never counted twice. A
        /// new consumer is subscribed to both events and its light is set to match Enabled.
        /// </summary>
        public void AddConsumer(ElectricConsumer consumer)
        {
            if (!ConnectedConsumers.Contains(consumer))
            {
                Debug.Log($"SWITCH:{LineId}:AddConsumer");

                OnStateChanged += consumer.OnParentSwitchStateChanged;
                OnIdChanged += consumer.OnLineIdChanged;
                ConnectedConsumers.Add(consumer);
                UpdateLineConsumption(consumer.Consumption);
                consumer.IsTurnedOn = Enabled;
            }
        }

        /// <summary>
        /// Undoes AddConsumer for a listed consumer: it unsubscribes from the state event,
        /// subtracts the consumption and turns the light off.
        /// </summary>
        public void RemoveConsumer(ElectricConsumer consumer)
        {
            Debug.Log($"SWITCH:{LineId}:RemoveConsumer");

            if (ConnectedConsumers.Contains(consumer))
            {
                OnStateChanged -= consumer.OnParentSwitchStateChanged;
                OnIdChanged = null;
                ConnectedConsumers.Remove(consumer);
                UpdateLineConsumption(-consumer.Consumption);
                consumer.IsTurnedOn = false;
            }
        }

        /// <summary>
        /// The tap path: flips Enabled and raises OnStateChanged by default, so the unit's load and
        /// the consumers both update.
        /// </summary>
        private void Switch(bool riseEvent = true)
        {
            Enabled = !Enabled;
            SwitchRenderer.material.color = Enabled ? Color.green : Color.red;

            if (riseEvent && OnStateChanged != null)
            {
                OnStateChanged(this);
            }
        }

        /// <summary>
        /// Does nothing if the state already matches. By default no event is raised, so the unit's
        /// CurrentPowerConsumption and the consumers are not told unless riseEvent is true.
        /// </summary>
        public void Switch(bool state, bool riseEvent = false)
        {
            if (Enabled != state)
            {
                Enabled = state;
                SwitchRenderer.material.color = Enabled ? Color.green : Color.red;

                if (riseEvent && OnStateChanged != null)
                {
                    OnStateChanged(this);
                }
            }
        }

        /// <summary>
        /// Leaves the old unit first, so only one unit ever holds this switch. newEcu must not be
        /// null, and AddSwitch gives the switch a new LineId.
        /// </summary>
        public void OnEcuChanged(ElectricalControlUnitInteractive newEcu)
        {
            if (ParentEcu != null)
            {
                ParentEcu.RemoveSwitch(this);
            }

            ParentEcu = newEcu;
            ParentEcu.AddSwitch(this);
        }

        private void UpdateLineConsumption(float consumerConsumptionInWatts)
        {
            Consumption += consumerConsumptionInWatts;
            Debug.Log($"SWITCH:{LineId}:UpdateConsumption");
        }

        #region HANDLERS

        public GameObject MainGameObject { get; set; }
        public int GlobalId { get; set; }
        public bool OneTimeUse { get; set; }

        /// <summary>
        /// An unlinked switch ignores taps. Returns true in every case.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            if (ParentEcu != null)
            {
                Switch();
            }

            return true;
        }

        public bool IsUsing()
        {
            return false;
        }

        #endregion

        #region Hit

        /// <summary>
        /// Destroys the switch once the hit points reach zero or below; the damage is the item's
        /// DamagePoints.
        /// </summary>
        public void Hit(ItemBase item, float damageCoeff)
        {
            _hp -= item.DamagePoints;
            if (_hp <= 0)
            {
                SelfDestroy();
            }
        }

        public MaterialType GetMaterialType()
        {
            return MaterialType.Stone;
        }

        /// <summary>
        /// Resets both the maximum and the current hit points to the new value.
        /// </summary>
        public void SetMaxHp(float newHp)
        {
            _maxHp = newHp;
            _hp = newHp;
        }

        public float GetMaxHp()
        {
            return _maxHp;
        }

        public float GetHp()
        {
            return _hp;
        }

        public bool NeedShowDamage()
        {
            return true;
        }

        /// <summary>
        /// Takes the switch out of the registry; DestroyCustomObject then notifies the parent,
        /// spawns the recipe ingredients and destroys the GameObject.
        /// </summary>
        private void SelfDestroy()
        {
            _electricityManager.Switches.Remove(this);
            GetComponent<ConstructionCustomObject>().DestroyCustomObject();
        }

        #endregion

        #region InteractHandlers

        public void ByLongTapUse()
        {
            var dialogView = _gameManager.DisplayManager.ShowDialogView("ElectricSwitchDialogView") as ElectricSwitchDialogView;
            if (dialogView != null)
            {
                dialogView.SetDataContext(this, _electricityManager);
            }
        }

        #endregion
    }
}
