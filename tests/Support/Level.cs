// Test support, the engine's part of a level: the prefabs the game instantiates (Player, the HUD screen and
// its panels and slots, the default world item) built in code as the prefabs hold them and put in the
// engine's asset table, and the island scenes' objects (RespawnPosition, an active Terrain...) created when
// the scene loads. Level.StartNewGame() goes from a fresh engine to a player in FarmIsland through the
// game's own code: boot, SaveLoadManager.StartNewGame, GameManager.OnSceneLoaded, LevelManager.
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.Effects;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.Technics;
using EVP;
using Assets.Scripts.Models.PlayerItems.HandsControllers;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.PlayerItems;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.GameUi;
using Assets.Scripts.UI.GameUi.Craft;
using Assets.Scripts.UI.GameUi.GameInventory;
using Assets.Scripts.UI.MainMenuUi;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

namespace Tests.Support {
    public static class Level {
        public static readonly string[] Islands = { "FarmIsland", "HarborIsland", "LootIsland" };

        /// <summary>The core scene's GameManager of the last boot through this class.</summary>
        public static GameManager Game { get; private set; }
        public static PlayerViewController Player => Game.LevelManager.Player;
        public static GamePlayScreenView Hud => Game.DisplayManager.GetCurrentScreenView() as GamePlayScreenView;

        /// <summary>Called with each island scene's name after its objects are built (before the game's own handler runs).</summary>
        public static Action<string> OnIslandBuilt;

        /// <summary>From a fresh engine: prefabs and scene objects registered, core scene booted to the main
        /// menu, then a new game started the way the menu starts it; returns once the level is initialized.</summary>
        public static GameManager StartNewGame(bool waitForLogin = false) {
            Boot(waitForLogin);
            Game.DataManager.SaveLoadManager.StartNewGame();
            EngineTest.RunUntil(() => Game.CurrentGameState == GameState.LevelInitialized);
            EngineLoop.RunFrames(1);
            return Game;
        }

        /// <summary>Registers the prefabs and the island scene builder, then boots the core scene to the main menu
        /// (as an earlier install's user, unless the PlayerPrefs folder already holds one).</summary>
        public static GameManager Boot(bool waitForLogin = false) {
            RegisterPrefabs();
            SceneManager.sceneLoaded += BuildIslandScene;
            if (!PlayerPrefs.HasKey("RandomUserData")) EngineTest.SeedLocalUser();
            Game = CoreScene.Build();
            EngineTest.RunUntil(() => Game.CurrentGameState == GameState.MainMenu
                && (!waitForLogin || (Game.GameServerApi.User != null && Game.GameServerApi.User.IsLoggedIn)));
            return Game;
        }

        /// <summary>The app closed and launched again: a fresh engine that keeps the PlayerPrefs folder
        /// (then Boot or StartNewGame as on the first launch).</summary>
        public static void Relaunch() {
            EngineLoop.Reset();
        }

        // ---- the island scenes' objects ----

        static void BuildIslandScene(Scene scene, LoadSceneMode mode) {
            if (scene.name == "MainMenuSceneNew") {
                var selector = new GameObject("BackgroundCameras").AddComponent<BackgroundCameraSelector>();
                var camera = Child(selector.gameObject, "Camera0");
                camera.AddComponent<Camera>();
                selector.Cameras = new List<GameObject> { camera };
                return;
            }
            if (Array.IndexOf(Islands, scene.name) < 0) return;
            var respawn = new GameObject("RespawnPosition");
            respawn.transform.position = new Vector3(100f, 10f, 100f);
            new GameObject("Terrain").AddComponent<Terrain>().transform.position = new Vector3(0f, 10f, 0f);
            new GameObject("CarPlacer").AddComponent<CarPlacer>();
            OnIslandBuilt?.Invoke(scene.name);
        }

        // ---- prefabs ----

        public static void RegisterPrefabs() {
            Register("Player", BuildPlayer());
            Register("default_world_item_prefab", BuildWorldItem());
            var treeSpawner = new GameObject("TreeBaseResSpawner");
            treeSpawner.SetActive(false);
            treeSpawner.AddComponent<BoxCollider>();
            treeSpawner.AddComponent<ResourceProducer>();
            AddAsset("TreeBaseResSpawner", treeSpawner);
            var pickup = BuildPrefab<OihCarController>("Pickup");
            pickup.gameObject.AddComponent<Rigidbody>();
            pickup.gameObject.AddComponent<VehicleController>();
            pickup.gameObject.AddComponent<VehicleAudio>();
            Register("Pickup", pickup.gameObject);
            RegisterUi<UiMainMenuScreenView>("MainMenuScreen");
            RegisterUi<GamePlayScreenView>("GamePlayScreen");
            RegisterUi<PlayerPanel>("PlayerPanel");
            var craftPanel = RegisterUi<CraftPanel>("CraftPanel");
            foreach (CraftCategory category in Enum.GetValues(typeof(CraftCategory))) {
                var button = Child(craftPanel.CraftCategoryButtonsRoot, category.ToString()).AddComponent<CraftCategoryController>();
                button.Category = category;
                Fill(button, 0, new HashSet<Type>());
            }
            RegisterUi<QuickSlotViewController>("QuickSlot");
            RegisterUi<InventorySlotViewController>("InventorySlot");
            RegisterUi<CraftSlotController>("CraftSlot").gameObject.AddComponent<UIDragScrollView>();
            RegisterUi<InventoryDraggableItem>("InventoryDraggableItem");
        }

        /// <summary>Puts a prefab in the engine's asset table under the path the Paths reference gives its name.</summary>
        public static void Register(string prefabName, GameObject prefab) => AddAsset(PrefabPath(prefabName), prefab);

        /// <summary>Puts a prefab in the engine's asset table under a Resources path.</summary>
        public static void AddAsset(string path, GameObject prefab) => Resources.Add(path, prefab);

        /// <summary>Builds and registers a prefab whose root carries T (see BuildPrefab).</summary>
        public static T RegisterUi<T>(string prefabName) where T : Component {
            T view = BuildPrefab<T>(prefabName);
            Register(prefabName, view.gameObject);
            return view;
        }

        static Dictionary<string, string> paths;

        public static string PrefabPath(string prefabName) {
            if (paths == null) {
                var text = System.IO.File.ReadAllText(FindReference("Paths"));
                var json = System.Text.Json.JsonDocument.Parse(text).RootElement.GetProperty("prefabs");
                var map = new Dictionary<string, string>();
                foreach (var p in json.EnumerateObject()) map[p.Name] = p.Value.GetString();
                paths = map;
            }
            return paths[prefabName];
        }

        static string FindReference(string name) {
            foreach (var start in new[] { System.IO.Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var dir = new System.IO.DirectoryInfo(start); dir != null; dir = dir.Parent) {
                    var file = System.IO.Path.Combine(dir.FullName, "Resources", "References", name + ".json");
                    if (System.IO.File.Exists(file)) return file;
                }
            throw new System.IO.FileNotFoundException(name);
        }

        /// <summary>The Player prefab: CharacterController, the view and its sub-controllers' components, a
        /// camera pivot with the two marked cameras (fog layers, sun shafts), the torso marker and seven hands rigs.</summary>
        public static GameObject BuildPlayer() {
            var root = new GameObject("Player");
            root.SetActive(false);
            root.tag = "Player";
            root.AddComponent<CharacterController>();
            root.AddComponent<PlayerViewController>();
            var movement = root.AddComponent<PlayerMovementController>();
            var pivot = Child(root, "CameraPivot");
            movement.CameraPivot = pivot.transform;
            var main = Child(pivot, "MainCamera");
            main.tag = "MainCamera";
            main.AddComponent<Camera>();
            main.AddComponent<PlayerPartMarker>().PlayerPart = PlayerPart.MainPlayerCamera;
            main.AddComponent<CameraFogLayer>();
            main.AddComponent<SunShafts>();
            var far = Child(pivot, "LongDistanceCamera");
            far.AddComponent<Camera>();
            far.AddComponent<PlayerPartMarker>().PlayerPart = PlayerPart.LongDistancePlayerCamera;
            far.AddComponent<CameraFogLayer>();
            Child(root, "Torso").AddComponent<PlayerPartMarker>().PlayerPart = PlayerPart.Torso;
            var effects = root.AddComponent<ScreenEffectsController>();
            effects.BlurEffect = Child(main, "Blur").AddComponent<BlurEffectController>();
            effects.BlurEffect.gameObject.AddComponent<MeshRenderer>();
            Fill(effects, 0, new HashSet<Type>());
            var shaking = root.AddComponent<CameraShaking>();
            shaking.ShakedCamera = main.GetComponent<Camera>();
            shaking.Curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
            var equipment = root.AddComponent<PlayerEquipmentController>();
            var hands = Child(main, "Hands");
            equipment.NoHands = Hands<NoHandsController>(hands, "NoHands");
            equipment.EmptyHands = Hands<EmptyHandsController>(hands, "EmptyHands");
            equipment.MeleeHands = Hands<MeleeHandsController>(hands, "MeleeHands");
            equipment.PistolHands = Hands<PistolHandsController>(hands, "PistolHands");
            equipment.RifleHands = Hands<RifleHandsController>(hands, "RifleHands");
            equipment.BowHands = Hands<BowHandsController>(hands, "BowHands");
            equipment.RodHands = Hands<RodHandsController>(hands, "RodHands");
            return root;
        }

        static T Hands<T>(GameObject parent, string name) where T : BaseHandsController {
            var go = Child(parent, name);
            go.AddComponent<Animator>();
            var hands = go.AddComponent<T>();
            hands.WeaponPlacer = Child(go, "WeaponPlacer");
            Fill(hands, 0, new HashSet<Type>());
            return hands;
        }

        public static GameObject BuildWorldItem() {
            var root = new GameObject("default_world_item_prefab");
            root.SetActive(false);
            root.AddComponent<BoxCollider>();
            root.AddComponent<Rigidbody>();
            root.AddComponent<WorldItem>();
            return root;
        }

        /// <summary>A prefab, built inactive: its root carries T, and every view and widget reference the
        /// game's own classes declare (public or [SerializeField] fields of a component or GameObject type) is a
        /// child object carrying that component, filled the same way in turn; a GameObject field named "...Button"
        /// carries a ButtonController.</summary>
        public static T BuildPrefab<T>(string name) where T : Component {
            var root = new GameObject(name);
            root.SetActive(false);
            var view = root.AddComponent<T>();
            Fill(view, 0, new HashSet<Type> { typeof(T) });
            return view;
        }

        public static T BuildUi<T>(string name) where T : Component => BuildPrefab<T>(name);

        const int MaxDepth = 6;

        public static void Fill(Component component, int depth, HashSet<Type> building) {
            for (var type = component.GetType(); type != null && IsGameType(type); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                    if (field.GetCustomAttribute<HideInInspector>() != null || field.IsInitOnly) continue;
                    var ft = field.FieldType;
                    if (field.GetValue(component) is UnityEngine.Object existing && existing != null) continue;
                    if (ft == typeof(GameObject)) {
                        var go = Child(component.gameObject, field.Name);
                        field.SetValue(component, go);
                        // The HUD's buttons carry the button helper with its sprites.
                        if (field.Name.EndsWith("Button") && depth < MaxDepth) Fill(go.AddComponent<ButtonController>(), depth + 1, building);
                    }
                    else if (ft == typeof(Transform)) field.SetValue(component, Child(component.gameObject, field.Name).transform);
                    else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.IsInterface && !building.Contains(ft)
                             && !Excluded(ft) && depth < MaxDepth) {
                        var child = (Component)Child(component.gameObject, field.Name).AddComponent(ft);
                        field.SetValue(component, child);
                        if (IsGameType(ft)) {
                            building.Add(ft);
                            Fill(child, depth + 1, building);
                            building.Remove(ft);
                        }
                    }
                }
        }

        static bool IsGameType(Type t) => t.Namespace != null && t.Namespace.StartsWith("Assets.Scripts");

        /// <summary>Types the prefab never holds: the core managers, and the panels the screen fetches from their own prefabs.</summary>
        public static readonly HashSet<Type> NotInPrefabs = new HashSet<Type> {
            typeof(GameManager), typeof(PlayerViewController), typeof(PlayerPanel), typeof(CraftPanel)
        };

        static bool Excluded(Type t) => NotInPrefabs.Contains(t);

        static GameObject Child(GameObject parent, string name) {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
