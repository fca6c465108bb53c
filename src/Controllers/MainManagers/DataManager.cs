/*
 * Builds the game's data services in a fixed order under a child GameObject named DataScripts, and
 * collects logged errors. Settings come first, and analytics starts a session only if its
 * preparation succeeds. The save/load and resource managers are added as components on
 * DataScripts, while the social manager is looked up among the GameManager's children. From then
 * on, every error or exception that Unity logs is appended to GameErrors.
 */
using Assets.Scripts.Models;
using UnityEngine;

namespace Assets.Scripts.Controllers.MainManagers
{
    using Aanlytics;
    using Models.GameSettings;
    using GiveawaySystem;
    using MainManagers.ModelsManager;
    using System.Collections.Generic;

    public class DataManager : MonoBehaviour
    {
        private GameManager _gameManager;
        private GameObject _dataScriptsGo;
        public IAnalyticsAdapter Analytics;
        public SaveLoadManager SaveLoadManager;
        public SocialManager SocialManager;

        public List<GameErrorData> GameErrors; 
        public GameResourcesManager ResourcesManager { get; private set; }
        public SettingsManager SettingsManager { get; private set; }
        public GiveawayManager GiveawayManager { get; set; }
        public GameTestingDataManager GameTestingDataManager { get; private set; }
        public PlayerCommonParameters CommonParameters { get; private set; }
        public ModelsData ModelsData { get; set; }

        /// <summary>
        /// Static and reassigned on each Initialize. Random.Range with integer bounds excludes the
        /// maximum, so the value lies from 4 to 101.
        /// </summary>
        public static int RandomInt;


        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
            _dataScriptsGo = new GameObject("DataScripts");
            _dataScriptsGo.transform.parent = transform;
            RandomInt = Random.Range(4, 102);

            SettingsManager = new SettingsManager();
            SettingsManager.Initialize(gameManager);

            if (InitializeAnalytics())
                Analytics.StartSession();
            
            CommonParameters = new PlayerCommonParameters();
            CommonParameters.Initialize(gameManager);

            SaveLoadManager = _dataScriptsGo.AddComponent<SaveLoadManager>();
            SaveLoadManager.Init(_gameManager);

            SocialManager = _gameManager.gameObject.GetComponentInChildren<SocialManager>();
            SocialManager.Init(_gameManager);
            
            ResourcesManager = _dataScriptsGo.AddComponent<GameResourcesManager>();
            ResourcesManager.Init(_gameManager);

            GameTestingDataManager = new GameTestingDataManager();
            GameTestingDataManager.Initialize(_gameManager);

            GiveawayManager = new GiveawayManager(_gameManager);

            // The list is created before the log callback is subscribed, so the handler always has
            // a list to add to.
            GameErrors = new List<GameErrorData>();
            Application.logMessageReceived += ApplicationOnLogMessageReceived;

            ModelsData = new ModelsData();
            ModelsData.Initialize(_gameManager);
        }

        void ApplicationOnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            // Warnings, asserts and plain logs are ignored; only Error and Exception entries are
            // kept, along with their message and stack trace.
            if (type == LogType.Exception || type == LogType.Error)
            {
                var gameErrorData = new GameErrorData(type, condition, stackTrace);
                GameErrors.Add(gameErrorData);
            }
        }

        private bool InitializeAnalytics()
        {
            // The adapter becomes a component on DataScripts; the result of PrepareAnalyticsSystem
            // decides whether Initialize starts a session.
            Analytics = _dataScriptsGo.AddComponent<UnityAnalyticsAdapter>();

            return Analytics.PrepareAnalyticsSystem();
        }
    }
}
