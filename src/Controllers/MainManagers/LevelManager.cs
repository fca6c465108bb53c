/*
 * Builds and tears down the per-scene gameplay managers and drives saving and restoring of scene
 * state. Initialize only creates the in-game event manager. After the level scene loads,
 * InitLevelAfterLevelSceneLoaded spawns the player at the respawn point, then
 * LoadCurrentIslandObjects adds code-owned managers to one carrier object and initializes the
 * optional scene-placed ones. The caller then picks SetNewGameSettings or RestoreFromModel,
 * GetModel collects the scene's save data, and ClearAllSubmanagers destroys the carrier.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.MainManagers.EventManager;
using Assets.Scripts.Controllers.WeaponControllers;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.Airplanes;
using Assets.Scripts.Controllers.World.BaseBuildings;
using Assets.Scripts.Controllers.World.Farming;
using Assets.Scripts.Controllers.World.Loot;
using Assets.Scripts.Controllers.World.ResourceMining.MiningTrees;
using Assets.Scripts.Controllers.World.SpacePartitioning;
using Assets.Scripts.Controllers.World.Spawn;
using Assets.Scripts.Controllers.World.Technics;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.MultiplayerWorld;
using Assets.Scripts.Models.SaveModels;
using UnityEngine;

namespace Assets.Scripts.Controllers.MainManagers {
    public class LevelManager : MonoBehaviour {
        public ConstructionManager ConstructionManager { get; private set; }
        public BaseBuildingsManager BaseBuildingsManager { get; private set; }
        public GroundPlacedItemsManager GroundPlacedItemsManager { get; private set; }
        public PlayerViewController Player;
        public TransportManager TransportManager { get; private set; }
        public AnimalsSpawnZonesAggregator AnimalsSpawnZonesAggregator { get; private set; }
        public ResourceSpawnZonesAgregator ResourceSpawnZonesAgregator { get; private set; }
        public WorldObjectsCreator WorldObjectsCreator { get; private set; }
        public TerrainTreeResourceSpawnManager TerrainTreeResourceSpawnManager { get; private set; }
        public PassingAirplaneManager AirplaneManager { get; private set; }
        public FarmingManager FarmingManager { get; private set; }
        public ElectricityManager ElectricityManager { get; private set; }
        public WorldController WorldController { get; private set; }
        public FishSpawnController FishSpawnController { get; private set; }
        public ArrowPoolController ArrowsPool { get; private set; }
        public GameSpaceManager GameSpaceManager { get; private set; }
        public SpawnPoolController SpawnPoolController { get; private set; }
        public InGameEventManager InGameEventManager { get; private set; }
        public ActivatedObjectsManager ActivatedObjectsManager { get; private set; }
        public WayPointController WayPointController { get; private set; }
        public WorldGateController WorldGateController { get; private set; }
        public string SelectedScene { get; set; }
        public bool EnableDebug;

        private GameManager _gameManager;
        /// <summary>
        /// Parent of all code-created managers; destroying it in ClearAllSubmanagers removes them
        /// together.
        /// </summary>
        private GameObject _scriptsCarrierGo;

        public void Initialize(GameManager gameManager) {
            _gameManager = gameManager;
            CreateIngameEventManager();
        }

        void CreateIngameEventManager() {
            GameObject ingameEventManagerGo = new GameObject("IngameEventManager");
            // Parented to this object rather than the carrier, so it outlives ClearAllSubmanagers.
            // Its Init waits until InitLevelAfterLevelSceneLoaded.
            ingameEventManagerGo.transform.parent = transform;
            ingameEventManagerGo.transform.position = Vector3.zero;
            InGameEventManager = ingameEventManagerGo.AddComponent<InGameEventManager>();
        }

        void Update() {
            // GameSpaceManager is stepped manually here with the frame delta. It is null until
            // InitializeGameSpaceManager runs. Once ClearAllSubmanagers destroys its object,
            // Unity's overloaded null comparison makes this check false, so updates stop without
            // the property being cleared.
            if (GameSpaceManager != null)
                GameSpaceManager.ManualUpdate(Time.deltaTime);
        }

        void LoadCurrentIslandObjects() {
            // The carrier must exist before any AddComponent below. Each component is initialized
            // right after it is added and before the next one is created, so during each Init the
            // managers further down are still null on this LevelManager.
            CreateCarrierGo();
            WorldController = _scriptsCarrierGo.AddComponent<WorldController>();
            WorldController.Init(_gameManager);
            FarmingManager = _scriptsCarrierGo.AddComponent<FarmingManager>();
            FarmingManager.Init(_gameManager);
            ElectricityManager = _scriptsCarrierGo.AddComponent<ElectricityManager>();
            ElectricityManager.Init(_gameManager);
            ConstructionManager = _scriptsCarrierGo.AddComponent<ConstructionManager>();
            ConstructionManager.Init(_gameManager);
            BaseBuildingsManager = _scriptsCarrierGo.AddComponent<Assets.Scripts.Controllers.World.BaseBuildings.BaseBuildingsManager>();
            BaseBuildingsManager.Initialize(_gameManager);
            WorldObjectsCreator = _scriptsCarrierGo.AddComponent<WorldObjectsCreator>();
            WorldObjectsCreator.Init(_gameManager);
            ArrowsPool = _scriptsCarrierGo.AddComponent<ArrowPoolController>();
            ArrowsPool.Initialize(_gameManager);
            SpawnPoolController = _scriptsCarrierGo.AddComponent<SpawnPoolController>();
            SpawnPoolController.Initialize(_gameManager);
            TerrainTreeResourceSpawnManager = _scriptsCarrierGo.AddComponent<TerrainTreeResourceSpawnManager>();
            TerrainTreeResourceSpawnManager.Init(_gameManager);
            ActivatedObjectsManager = _scriptsCarrierGo.AddComponent<ActivatedObjectsManager>();
            ActivatedObjectsManager.Init(_gameManager);
            WayPointController = _scriptsCarrierGo.AddComponent<WayPointController>();
            WayPointController.Init(_gameManager);

            InitializeGroundItemsController();
            InitializeTransportManager();

            // The following objects are placed in the scene, not created here, so each is optional
            // and initialized only when found. They are not under the carrier and survive
            // ClearAllSubmanagers.
            WorldGateController = FindObjectOfType<WorldGateController>();
            if (WorldGateController != null) WorldGateController.Init(_gameManager);
            foreach (var station in FindObjectsOfType<Models.Interactive.BloodClearingStationInteractive>()) station.Init(_gameManager);
            ResourceSpawnZonesAgregator = FindObjectOfType<ResourceSpawnZonesAgregator>();
            if (ResourceSpawnZonesAgregator != null)
                ResourceSpawnZonesAgregator.Init(_gameManager);
            AnimalsSpawnZonesAggregator = FindObjectOfType<AnimalsSpawnZonesAggregator>();
            if (AnimalsSpawnZonesAggregator != null) AnimalsSpawnZonesAggregator.Init(_gameManager);
            AirplaneManager = FindObjectOfType<PassingAirplaneManager>();
            if (AirplaneManager != null)
                AirplaneManager.Init(_gameManager);

            // Grass density follows the current settings preset; scenes without an active terrain
            // skip this step.
            if (Terrain.activeTerrain != null)
                Terrain.activeTerrain.detailObjectDensity = _gameManager.DataManager.SettingsManager.CurrentPreset.GrassAmount;

            FishSpawnController = FindObjectOfType<FishSpawnController>();
            if (FishSpawnController != null)
                FishSpawnController.Initialize(_gameManager);


            // Created last, after every other manager is initialized; the next Update call starts
            // stepping it.
            InitializeGameSpaceManager();
        }

        void InitializeGameSpaceManager() {
            GameObject go = new GameObject();
            go.name = "GameSpaceManager";
            go.transform.position = Vector3.zero;
            go.transform.rotation = Quaternion.identity;
            GameSpaceManager = go.AddComponent<GameSpaceManager>();
            go.transform.parent = _scriptsCarrierGo.transform;
            GameSpaceManager.Initialize(_gameManager);
        }

        void InitializeTransportManager() {
            GameObject go = new GameObject();
            go.name = "TransportManager";
            go.transform.position = Vector3.zero;
            go.transform.rotation = Quaternion.identity;
            TransportManager = go.AddComponent<TransportManager>();
            TransportManager.Init(_gameManager);
            go.transform.parent = _scriptsCarrierGo.transform;
        }

        void InitializeGroundItemsController() {
            GameObject go = new GameObject();
            go.name = "GroundPlacedItemsManager";
            go.transform.position = Vector3.zero;
            go.transform.rotation = Quaternion.identity;
            GroundPlacedItemsManager = go.AddComponent<GroundPlacedItemsManager>();
            go.transform.parent = _scriptsCarrierGo.transform;
            GroundPlacedItemsManager.Initialize(_gameManager);
        }

        void CreateCarrierGo() {
            _scriptsCarrierGo = new GameObject();
            _scriptsCarrierGo.name = "ScriptsCarrier";
            // Zero local position and rotation put the carrier exactly at this object's transform.
            _scriptsCarrierGo.transform.parent = gameObject.transform;
            _scriptsCarrierGo.transform.localPosition = Vector3.zero;
            _scriptsCarrierGo.transform.localRotation = Quaternion.identity;
        }

        public void InitLevelAfterLevelSceneLoaded() {
            _gameManager.DataManager.Analytics.LogScreen("GameStart");

            // The scene must contain an object named RespawnPosition. GameObject.Find returns null
            // otherwise, and the position read below then throws.
            GameObject startPosGo = GameObject.Find("RespawnPosition");
            GameObject player = GameResourcesManager.InstantiateFromReference("Player");
            player.transform.position = startPosGo.transform.position;
            player.transform.localRotation = Quaternion.identity;
            Player = player.GetComponent<PlayerViewController>();
            Player.Init(_gameManager);
            _gameManager.DataManager.SocialManager.RatingsController.DeserializeRatingsToModel();

            // The player is set up before the island managers, so Player is already assigned when
            // they initialize.
            LoadCurrentIslandObjects();
            WaterVolumeController[] waterVolumes = FindObjectsOfType<WaterVolumeController>();
            foreach (var volume in waterVolumes)
                volume.SetWaterQuality(_gameManager.DataManager.SettingsManager.CurrentPreset.WaterQuality);

            // The event manager created in Initialize is only initialized now, once the player and
            // all island managers exist.
            InGameEventManager.Init(_gameManager);
        }

        public void ClearAllSubmanagers() {
            // Destroy takes effect at the end of the frame and also removes the carrier's
            // children: GameSpaceManager, TransportManager and GroundPlacedItemsManager. Only some
            // properties are nulled below. The others point either to destroyed components, which
            // Unity compares equal to null, or to scene objects that are not destroyed here.
            Destroy(_scriptsCarrierGo);

            FarmingManager = null;
            ElectricityManager = null;
            ConstructionManager = null;
            WorldObjectsCreator = null;
            TerrainTreeResourceSpawnManager = null;
            GroundPlacedItemsManager = null;
            TransportManager = null;
            WorldController = null;
            FishSpawnController = null;
        }

        public SceneSaveModel GetModel() {
            // Needs LoadCurrentIslandObjects to have run, since each manager below is used without
            // a null check. The model is tagged with SelectedScene, the same key RestoreFromModel
            // uses to find it.
            SceneSaveModel model = new SceneSaveModel();
            model.SceneName = SelectedScene;
            model.Cars = TransportManager.GetItemsToSerialize();
            model.GardenBeds = FarmingManager.GetItemsToSerialize();
            model.GroundItems = GroundPlacedItemsManager.GetItemsToSerialize();
            model.ConstructionObjects = ConstructionManager.GetSerializedConstructionObjects();
            model.BaseSaveModels = ElectricityManager.GetItemsToSerialize();
            return model;
        }

        public void SetNewGameSettings() {
            // Cycle time and day come from the common parameters, and UpdateDayData runs only once
            // both are set.
            WorldController.GameTimeController.SetCurrentCycleTime(_gameManager.DataManager.CommonParameters.StartGameCycleTime);
            WorldController.GameTimeController.SetCurrentGameDay(_gameManager.DataManager.CommonParameters.StartGameDay);
            WorldController.GameTimeController.UpdateDayData();

            // A new game triggers one airplane at quality 0, the lowest value RestoreFromModel's
            // air-drop formula can produce.
            if (AirplaneManager != null) AirplaneManager.ActivateAirplane(0);
            TransportManager.RefreshCarsData(true);

            // The loot manager is optional and placed in the scene; it is initialized and spawns
            // loot only when found.
            LootManager initLootManager = FindObjectOfType<LootManager>();
            if (initLootManager != null) {
                initLootManager.Init(_gameManager);
                initLootManager.SpawnLoot();
            }
            Player.SetNewGameSettings();
        }

        public void RestoreFromModel(SaveModel saveModel) {
            WorldController.GameTimeController.SetCurrentGameDay(saveModel.PlayerSaveModel.CurrentGameDay);
            WorldController.GameTimeController.SetCurrentCycleTime(saveModel.PlayerSaveModel.CurrentCycleTime);
            // Game time advances by the real seconds since the last login, truncated by the int
            // cast, e.g. 90.7 seconds adds 90.
            WorldController.GameTimeController.AddRealTimeSeconds((int)Player.PlayerStatsController.TimeDiffSinceLastLogin.TotalSeconds);
            // Scenes without saved data keep their freshly loaded state, and each saved part is
            // restored only when present.
            if (saveModel.AllScenesSaveModel.ScenesData.ContainsKey(SelectedScene)) {
                var sceneData = saveModel.AllScenesSaveModel.ScenesData[SelectedScene];
                if (sceneData.ConstructionObjects != null) ConstructionManager.RebuildMapConstructions(sceneData.ConstructionObjects);
                if (sceneData.GroundItems != null) GroundPlacedItemsManager.PlaceSavedItems(sceneData.GroundItems, _gameManager);
                if (sceneData.BaseSaveModels != null) ElectricityManager.RestoreFromModel(sceneData.BaseSaveModels);
            }

            if (AirplaneManager != null) {
                //проверяем авиадроп
                var cycle = WorldController.GameTimeController.GetFullCycleTime();
                // needDay is the number of whole game cycles played. For example, with a
                // 1200-second cycle and 5000 seconds played, 5000 / 1200 = 4.17, which floors to
                // 4.
                int needDay = Mathf.FloorToInt(saveModel.PlayerSaveModel.TotalSecondsPlayed / cycle);
                // A drop fires only on an even day later than the last saved drop day, e.g. day 4
                // after a drop on day 2. Odd days such as 5 fire nothing.
                if (saveModel.PlayerSaveModel.LastAirDropDay < needDay && needDay % 2 == 0) {
                    //если день - один из тех что нужно, дропаем
                    Player.PlayerStatsController.LastAirDropDay = needDay;
                    int quality = needDay / 2;
                    // Quality is half the day, capped at 5: day 4 gives 2, day 10 gives 5, and day
                    // 14 would give 7 but is clamped to 5.
                    if (quality > 5) quality = 5;
                    AirplaneManager.ActivateAirplane(quality);
                }
            }

            // Farming and car data are refreshed rather than rebuilt from sceneData.
            // TransportManager gets the no-argument refresh here, unlike the true passed for a new
            // game.
            FarmingManager.RefreshFarmingData();
            TransportManager.RefreshCarsData();
            LootManager initLootManager = FindObjectOfType<LootManager>();
            if (initLootManager != null) {
                initLootManager.Init(_gameManager);
                initLootManager.SpawnLoot();
            }
        }
    }
}
