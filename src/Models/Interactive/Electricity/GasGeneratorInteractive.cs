/*
 * Represents a gas generator that a control unit can link to and run. Init copies Power and
 * FuelConsumption from the item and registers the generator with the electricity manager.
 * OnEcuChanged, or the unit's AddGenerator during loading, sets ParentEcu. StartGenerator and
 * StopGenerator check IsWorking, so the smoke and sound play only on a real change. Only the unit
 * link is saved.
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

    public class GasGeneratorInteractive : BaseSceneObject, IBaseInteractive
    {
        public ParticleSystem SmokeParticles;

        public ElectricalControlUnitInteractive ParentEcu;
        public bool IsWorking;

        public ItemConstructionCustom Item { get; private set; }

        public float Power;
        public float FuelConsumption;

        private GameManager _gameManager;
        private ElectricityManager _electricityManager;

        public GameObject MainGameObject { get; set; }
        public int GlobalId { get; set; }

        /// <summary>
        /// Stores only the unit's Id, or "none" when the generator is not linked.
        /// </summary>
        public override BaseSceneSaveModel GetModel()
        {
            var model = new GasGeneratorSaveModel();
            model.EcuId = ParentEcu != null ? ParentEcu.Id : "none";
            return model;
        }

        /// <summary>
        /// The cast throws on a model of another type. Init must run first for the lookup. An
        /// unknown id leaves ParentEcu as it was.
        /// </summary>
        public override void SetModel(BaseSceneSaveModel saveModel)
        {
            var generatorModel = (GasGeneratorSaveModel)saveModel;
            if (generatorModel.EcuId != "none")
            {
                var foundEcu = _electricityManager.GetEcuById(generatorModel.EcuId);

                if (foundEcu != null)
                {
                    foundEcu.AddGenerator(this);
                }
            }
            else
            {
                ParentEcu = null;
            }
        }

        public void Init(GameManager gameManager, ItemConstructionCustom item)
        {
            _gameManager = gameManager;
            MainGameObject = gameObject;
            _electricityManager = _gameManager.LevelManager.ElectricityManager;
            Item = item;
            Power = Item.Power; // Wats
            FuelConsumption = Item.FuelConsumption; // litres
            _electricityManager.Generators.Add(this);
        }

        /// <summary>
        /// Opens the generator dialog bound to this generator; returns true whether or not the
        /// dialog could be bound.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            var dialogView = _gameManager.DisplayManager.ShowDialogView("GeneratorDialogView")
              as GeneratorDialogView;
            if (dialogView != null)
            {
                dialogView.SetDataContext(this, _electricityManager);
            }

            return true;
        }

        /// <summary>
        /// Repeated calls do nothing, so the stop sound plays once per run.
        /// </summary>
        public void StopGenerator()
        {
            if (IsWorking)
            {
                IsWorking = false;
                SmokeParticles.Stop();
                SmokeParticles.gameObject.SetActive(false);
                _gameManager.SoundManager.PlayGameFx("stop_generator");
            }
        }

        public void StartGenerator()
        {
            if (!IsWorking)
            {
                IsWorking = true;
                // The particle object is activated before Play, because particles on an inactive
                // object do not play.
                SmokeParticles.gameObject.SetActive(true);
                SmokeParticles.Play();
                _gameManager.SoundManager.PlayGameFx("start_generator");
            }
        }

        /// <summary>
        /// Leaves the old unit first, so the generator sits in only one unit's power manager.
        /// newEcu must not be null.
        /// </summary>
        public void OnEcuChanged(ElectricalControlUnitInteractive newEcu)
        {
            if (ParentEcu != null)
            {
                ParentEcu.RemoveGenerator(this);
            }

            ParentEcu = newEcu;
            ParentEcu.AddGenerator(this);
        }
    }
}
