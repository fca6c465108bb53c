/*
 * Sets up scene objects that can be switched on and off, and boots the game.
 * ActivatedObjectsManager finds every active activated object, activator and console in the scene
 * and hands each the GameManager. Consoles toggle activated objects through a dialog, and
 * activators mirror the toggled state through the OnStateChanged event. GameManager builds a child
 * object that carries the manager components, starts the display and server API, and loads
 * references. When loading finishes, its callback creates the remaining managers and loads the
 * main menu, and its scene-loaded handler sets the game state and prepares levels. The rest of the
 * file is an analytics adapter, a wrapper around a native iOS configuration handle, and plugin
 * version constants.
 */
namespace Assets.Scripts.Controllers {
    using UnityEngine;

    public class ActivatedObjectsManager : MonoBehaviour {
        /// <summary>
        /// Filled only by Init. Object.FindObjectsOfType returns only active, loaded objects, so
        /// objects that are inactive at that moment are never initialized here.
        /// </summary>
        private System.Collections.Generic.List<Assets.Scripts.Models.BaseActivatedObject> _activatedObjectsList;
        private System.Collections.Generic.List<Assets.Scripts.Models.BaseActivator> _activatorsList;
        private System.Collections.Generic.List<Assets.Scripts.Models.BaseConsole> _consoleList;
        public void Init(GameManager gameManager) {
            this._activatedObjectsList = new System.Collections.Generic.List<Assets.Scripts.Models.BaseActivatedObject>(Object.FindObjectsOfType<Assets.Scripts.Models.BaseActivatedObject>());
            this._activatorsList = new System.Collections.Generic.List<Assets.Scripts.Models.BaseActivator>(Object.FindObjectsOfType<Assets.Scripts.Models.BaseActivator>());
            this._consoleList = new System.Collections.Generic.List<Assets.Scripts.Models.BaseConsole>(Object.FindObjectsOfType<Assets.Scripts.Models.BaseConsole>());
            // Activated objects go first. Init resets ActivatedState to false, so when activators
            // later read LinkedObject.ActivatedState during their own Init, they see that reset
            // value.
            foreach (Assets.Scripts.Models.BaseActivatedObject activatedObject in this._activatedObjectsList)
                activatedObject.Init(gameManager);
            foreach (Assets.Scripts.Models.BaseActivator activator in this._activatorsList)
                activator.Init(gameManager);
            foreach (Assets.Scripts.Models.BaseConsole console in this._consoleList)
                console.Init(gameManager);
        }
    }
}

namespace Assets.Scripts.Models {
    using Assets.Scripts.Controllers;
    using Assets.Scripts.Controllers.World.Base;
    using System;
    using UnityEngine;

    /// <summary>
    /// Base for anything a console can toggle. Subclasses supply the reaction in OnActivate, and
    /// they can add setup in OnInit, which runs after the transform and GameManager are cached.
    /// </summary>
    public abstract class BaseActivatedObject : MonoBehaviour, IInitializable {
        protected Transform _cachedTransform;
        protected GameManager _gameManager;
        public event OnActivatedObjectStateChanged OnStateChanged;

        public void Init(GameManager gameManager) {
            this.ActivatedState = false;
            this._cachedTransform = this.transform;
            this._gameManager = gameManager;
            this.OnInit();
        }

        /// <summary>
        /// Flips the state (false becomes true, true becomes false), raises OnStateChanged with the
        /// new value, and only then calls OnActivate. Subscribers such as linked activators
        /// therefore see the new state before the subclass reacts.
        /// </summary>
        public void Activate() {
            this.ActivatedState = !this.ActivatedState;
            // The null check skips raising the event when no activator has subscribed.
            if (this.OnStateChanged != null) {
                this.OnStateChanged(this.ActivatedState);
            }
            this.OnActivate();
        }

        protected virtual void OnInit() {
        }

        protected abstract void OnActivate();

        public bool ActivatedState { get; protected set; }

        public delegate void OnActivatedObjectStateChanged(bool state);
    }

    /// <summary>
    /// Mirrors the state of one linked activated object. With no LinkedObject it keeps its default
    /// state of false.
    /// </summary>
    public class BaseActivator : MonoBehaviour, IInitializable {
        public BaseActivatedObject LinkedObject;
        protected Transform _cachedTransform;
        protected bool _activatorState;

        public virtual void Init(GameManager gameManager) {
            this._cachedTransform = this.transform;
            // Subscribes to state changes and copies the current state at once, so the activator
            // starts in step with its object and then follows every later Activate call.
            if (this.LinkedObject != null) {
                this.LinkedObject.OnStateChanged += new BaseActivatedObject.OnActivatedObjectStateChanged(this.OnLinkedObjectStateChanged);
                this.UpdateActivatorState(this.LinkedObject.ActivatedState);
            }
        }

        /// <summary>
        /// Subclasses override this to show the state. The base version only stores it.
        /// </summary>
        protected virtual void UpdateActivatorState(bool state) {
            this._activatorState = state;
        }

        public GameObject MainGameObject { get; set; }

        public int GlobalId { get; set; }

        public bool OneTimeUse { get; set; }

        private void OnLinkedObjectStateChanged(bool state) {
            this.UpdateActivatorState(state);
        }
    }

    /// <summary>
    /// Interactive element that opens the console dialog and toggles its linked objects by index.
    /// </summary>
    public class BaseConsole : MonoBehaviour, IInitializable, Interactive.Interfaces.IBaseInteractive {
        public BaseActivatedObject[] LinkedObjects;
        private GameManager _gameManager;

        public void Init(GameManager gameManager) {
            this._gameManager = gameManager;
        }

        /// <summary>
        /// Asks the DisplayManager for the "ConsoleDialog" view and passes this console to Refresh,
        /// so the dialog can call SwitchActivatedObjectState. It always reports success.
        /// </summary>
        public bool Use(Controllers.Characters.PlayerControllers.PlayerViewController pvc = null) {
            ConsolePlayScreenView view = this._gameManager.DisplayManager.ShowDialogView("ConsoleDialog", null) as ConsolePlayScreenView;
            view.Refresh(this);
            return true;
        }

        public bool IsUsing() {
            return false;
        }

        /// <summary>
        /// An index at or past the end of LinkedObjects is ignored. For example, with two linked
        /// objects, index 2 does nothing and index 1 toggles the second object.
        /// </summary>
        public void SwitchActivatedObjectState(int index) {
            if (this.LinkedObjects.Length > index) {
                this.LinkedObjects[index].Activate();
            }
        }

        public GameObject MainGameObject { get; set; }

        public int GlobalId { get; set; }

        public bool OneTimeUse { get; set; }
    }
}

namespace Assets.Scripts.Controllers {
    using Assets.Scripts.Controllers.Characters.PlayerControllers;
    using Assets.Scripts.Controllers.MainManagers;
    using Assets.Scripts.Controllers.MainManagers.GameReferences;
    using Assets.Scripts.Models;
    using Assets.Scripts.Models.GameSettings;
    using Assets.Scripts.Network;
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.SceneManagement;

    /// <summary>
    /// Sits on the same GameObject as the server API component, which Initialize fetches with
    /// GetComponent. It starts the whole boot sequence from Start.
    /// </summary>
    public class GameManager : MonoBehaviour {
        /// <summary>
        /// Drives LoadMainMenu and is set as loading moves on: CoreScene once the managers are
        /// built, MainMenu or IntroScene on those scene loads, and LevelInitialized after a level
        /// scene is set up.
        /// </summary>
        public GameState CurrentGameState;
        public Action<int> OnSceneLoadComplete;
        private GameObject _scriptsCarrier;

        private void Start() {
            this.Initialize();
        }

        private void Initialize() {
            // Subscribes before any scene is loaded, so the first main menu load already reaches
            // OnSceneLoaded.
            SceneManager.sceneLoaded += new UnityAction<Scene, LoadSceneMode>(this.OnSceneLoaded);
            this.GameMoney = new Assets.Scripts.Models.GameMoney(this);
            ServerTimeManager.GetServerTimeAsync();
            // The scripts carrier must exist before InitializeDisplayManager and LoadReferences,
            // because both add components to it.
            this.CreateScriptsCarrier();
            this.InitializeDisplayManager();
            this.GameServerApi = base.GetComponent<Assets.Scripts.Network.ParseRestGameServerApi>();
            this.GameServerApi.Initialize(this);
            // Runs last because it starts asynchronous loading. The rest of the boot continues in
            // OnReferencesLoaded.
            this.LoadReferences();
        }

        private void CreateScriptsCarrier() {
            // A child of this object that holds the added manager components, with its position
            // reset to the world origin.
            this._scriptsCarrier = new GameObject("GameManagerScripts");
            this._scriptsCarrier.transform.parent = base.transform;
            this._scriptsCarrier.transform.position = Vector3.zero;
        }

        private void InitializeDisplayManager() {
            this.DisplayManager = this._scriptsCarrier.AddComponent<DisplayManager>();
            this.DisplayManager.Initialize(this);
            this.DisplayManager.LoaderScreen.SetProgressBarFillAmount(0f, "connection_to_server");
        }

        private void LoadReferences() {
            this.ReferencesManager = new Assets.Scripts.Controllers.MainManagers.GameReferences.ReferencesManager();
            this.ReferencesManager.Initialize(this);
            ReferencesLoader loader = this._scriptsCarrier.AddComponent<ReferencesLoader>();
            loader.Initialize(this);
            // The callback is set before LoadReferences is called, so completion always reaches
            // OnReferencesLoaded.
            loader.OnReferencesLoaded = new Action(this.OnReferencesLoaded);
            loader.LoadReferences();
        }

        /// <summary>
        /// Builds the managers in a fixed order, moving the loader bar from 0.8 through 0.85 and
        /// 0.9 to 0.95. It then marks the state as CoreScene, which makes LoadMainMenu take the
        /// delayed path.
        /// </summary>
        private void OnReferencesLoaded() {
            // Must run after the references load, because default settings come from the
            // GameSettingsPresets reference.
            this.InitUserSettings();
            this.DisplayManager.LoaderScreen.ShowPlayerId(this.GameServerApi.User.UserName);
            this.DisplayManager.LoaderScreen.SetProgressBarFillAmount(0.8f, "creating_stones");
            this.DataManager = this._scriptsCarrier.AddComponent<Assets.Scripts.Controllers.MainManagers.DataManager>();
            this.DataManager.Initialize(this);
            this.DisplayManager.LoaderScreen.SetProgressBarFillAmount(0.85f);
            this.ShopManager = this._scriptsCarrier.AddComponent<Assets.Scripts.Controllers.MainManagers.ShopManager>();
            this.ShopManager.Initialize(this);
            this.DisplayManager.LoaderScreen.SetProgressBarFillAmount(0.9f);
            this.LevelManager = this._scriptsCarrier.AddComponent<LevelManager>();
            this.LevelManager.Initialize(this);
            this.SoundManager = this._scriptsCarrier.AddComponent<SoundManager>();
            this.SoundManager.Initialize(this);
            this.DisplayManager.LoaderScreen.SetProgressBarFillAmount(0.95f);
            this.CurrentGameState = GameState.CoreScene;
            this.LoadMainMenu();
        }

        private void InitUserSettings() {
            // Existing user settings are kept. Only a user with no settings gets the "ios_default"
            // preset, localized to the system language and stored in serialized form.
            if (this.GameServerApi.User.Settings == null) {
                string referenceString = this.ReferencesManager.GetReference(ReferencesNames.GameSettingsPresets);
                JSONObject settingsJson = new JSONObject(referenceString);
                GameSettingsPreset preset = new GameSettingsPreset(settingsJson["ios_default"], SettingsManager.GetSystemLanguage());
                this.GameServerApi.User.Settings = preset.GetSerializedJson();
            }
        }

        /// <summary>
        /// From CoreScene the menu loads after a 0.5-second coroutine delay. From a level, the
        /// level submanagers are cleared first and the menu loads at once. In any other state
        /// nothing happens.
        /// </summary>
        public void LoadMainMenu() {
            if (this.CurrentGameState == GameState.CoreScene) {
                base.StartCoroutine(this.LoadMainSceneCoroutine());
            } else if ((this.CurrentGameState == GameState.LevelInitialized)) {
                this.LevelManager.ClearAllSubmanagers();
                SceneManager.LoadScene("MainMenuSceneNew");
            }
        }

        private IEnumerator LoadMainSceneCoroutine() {
            yield return new WaitForSeconds(0.5f);
            SceneManager.LoadScene("MainMenuSceneNew");
        }

        /// <summary>
        /// Records the chosen scene on LevelManager before loading it, so level setup after the
        /// load can read it.
        /// </summary>
        public void SelectAndLoadScene(string sceneToLoad) {
            this.LevelManager.SelectedScene = sceneToLoad;
            this.LoadLevelOnAsync(this.LevelManager.SelectedScene);
        }

        public void LoadLevelOnAsync(string levelName) {
            // Hands the async operation to the loader screen, which then tracks the loading
            // progress itself.
            this.DisplayManager.LoaderScreen.LoadingBar.DisableTextLabel();
            AsyncOperation operation = SceneManager.LoadSceneAsync(levelName);
            this.DisplayManager.LoaderScreen.SetLoadLevelAsyncOperation(operation);
        }

        /// <summary>
        /// The menu and intro scenes match by name; every scene from SCENE_MAIN_ISLAND on in the
        /// build order is an island level.
        /// </summary>
        private void OnSceneLoaded(Scene loadedScene, LoadSceneMode loadMode) {
            // The name checks and the build index check are separate ifs, so a scene is tested
            // against every branch.
            if (loadedScene.name == "MainMenuSceneNew") {
                this.CurrentGameState = GameState.MainMenu;
                this.DataManager.SettingsManager.ApplyMainSettings();
                this.DataManager.GiveawayManager.CheckDailyBonus();
                this.DisplayManager.InitializeMainMenu();
            }
            // The intro scene only changes the state and initializes nothing.
            if (loadedScene.name == "GameIntroScene") {
                this.CurrentGameState = GameState.IntroScene;
            }
            // The order matters here: the level is initialized before its save data, the state
            // becomes LevelInitialized before settings and menus are applied, and the player links
            // its UI only after InitializeGameMenu has run.
            if (loadedScene.buildIndex >= SaveLoadManager.SCENE_MAIN_ISLAND) {
                SoundManager.Instance.StopMusic("main_theme_music", 0f);
                this.LevelManager.InitLevelAfterLevelSceneLoaded();
                this.DataManager.SaveLoadManager.InitGameSaveData();
                this.CurrentGameState = GameState.LevelInitialized;
                this.DataManager.GameTestingDataManager.EnableIfNeeded();
                this.DataManager.SettingsManager.ApplyInGameSettings();
                this.DisplayManager.InitializeGameMenu();
                this.LevelManager.Player.LinkPlayerUi();
            }
        }

        public DisplayManager DisplayManager { get; set; }

        public SoundManager SoundManager { get; set; }

        public Assets.Scripts.Controllers.MainManagers.DataManager DataManager { get; set; }

        public ParseRestGameServerApi GameServerApi { get; private set; }

        public ReferencesManager ReferencesManager { get; private set; }

        public LevelManager LevelManager { get; set; }

        public Assets.Scripts.Controllers.MainManagers.ShopManager ShopManager { get; set; }

        public Assets.Scripts.Models.GameMoney GameMoney { get; private set; }
    }
}
namespace Assets.Scripts.Controllers.Aanlytics {
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Analytics;

    /// <summary>
    /// Forwards logging to Unity Analytics custom events. No setup is needed, so
    /// PrepareAnalyticsSystem always reports true.
    /// </summary>
    public class UnityAnalyticsAdapter : MonoBehaviour, IAnalyticsAdapter {
        public bool PrepareAnalyticsSystem() {
            return true;
        }

        public void StartSession() {
            Analytics.CustomEvent("start_session");
        }

        public void LogScreen(string screen) {
            var analyticsParams = new Dictionary<string, object> {
                {"screen_name", screen}
            };

            Analytics.CustomEvent("screen_view", analyticsParams);
        }

        /// <summary>
        /// The category becomes the event name, and the action, label and value are sent as
        /// parameters. When no value is given it defaults to 1.
        /// </summary>
        public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value = 1L) {
            var analyticsParams = new Dictionary<string, object> {
                {"eventAction", eventAction},
                {"eventLabel", eventLabel},
                {"value", value}
            };

            Analytics.CustomEvent(eventCategory, analyticsParams);
        }
    }
}
namespace GooglePlayGames.Native.PInvoke {
    using GooglePlayGames.Native.Cwrapper;
    using GooglePlayGames.OurUtils;
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Managed owner of a native iOS configuration handle. The private constructor means instances
    /// come only from Create, which wraps a freshly constructed native object.
    /// </summary>
    internal sealed class IosPlatformConfiguration : PlatformConfiguration {
        private IosPlatformConfiguration(IntPtr selfPointer) : base(selfPointer) {
        }

        internal void SetClientId(string clientId) {
            // The client id is checked for null before it is passed to native code.
            Misc.CheckNotNull<string>(clientId);
            GooglePlayGames.Native.Cwrapper.IosPlatformConfiguration.IosPlatformConfiguration_SetClientID(base.SelfPtr(), clientId);
        }

        /// <summary>
        /// Releases the native object through the handle that the base class supplies.
        /// </summary>
        protected override void CallDispose(HandleRef selfPointer) {
            GooglePlayGames.Native.Cwrapper.IosPlatformConfiguration.IosPlatformConfiguration_Dispose(selfPointer);
        }

        internal static IosPlatformConfiguration Create() {
            return new IosPlatformConfiguration(GooglePlayGames.Native.Cwrapper.IosPlatformConfiguration.IosPlatformConfiguration_Construct());
        }
    }
}
namespace GooglePlayGames {

    /// <summary>
    /// Plugin version constants. VersionKey holds the same value as VersionKeyJNIStats.
    /// </summary>
    public class PluginVersion {
        public const string VersionKeyCPP = "00911";
        public const string VersionKeyU5 = "00915";
        public const string VersionKey27Patch = "00927a";
        public const string VersionKeyJarResolver = "00928";
        public const string VersionKeyNativeCRM = "00930";
        public const string VersionKeyJNIStats = "00934";
        public const int VersionInt = 2356;
        public const string VersionString = "0.9.34";
        public const string VersionKey = "00934";
        public const int MinGmsCoreVersionCode = 8487000;
        public const string PlayServicesVersionConstraint = "9+";
    }
}
