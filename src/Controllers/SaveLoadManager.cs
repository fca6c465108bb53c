/*
 * Drives starting, loading and saving the game and travelling between scenes. Each start path
 * records a LoadManagerState and asks the game manager to load a scene; once the scene is up,
 * InitGameSaveData reads that state to either build a fresh save model or restore the player and
 * level from the stored one. Saving copies player and current-scene data into GameWorldSaveModel,
 * then serializes it to JSON, encrypts it, compresses it and stores it on the server user record,
 * marked dirty. Loading runs the same steps in reverse.
 */
using Assets.Scripts.Controllers.AudioControllers;
using Assets.Scripts.Controllers.Characters;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.MainManagers.GameReferences;
using Assets.Scripts.Models;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.Network;
using Assets.Scripts.Tools.WorkWithFiles;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Controllers
{
    public enum LoadManagerState
    {
        CreatingNewGame,
        LoadingGame,
        Travel,
        Safe
    }

    public class SaveLoadManager : MonoBehaviour
    {
        public SaveModel GameWorldSaveModel;

        private GameManager _gameManager;

        private LoadManagerState _state;

        private bool _showIntroScene;

        private bool _showTutorial;

        public static int SaveVersion = 2;

        public const int SCENE_CORE = 0;

        public const int SCENE_MAIN_MENU = 1;

        public const int SCENE_INTRO = 2;

        public const int SCENE_MAIN_ISLAND = 3;

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
        }

        public void StartIntro()
        {
            _gameManager.DisplayManager.LoaderScreen.Show();

            _gameManager.DisplayManager.LoaderScreen.ShowPlayerId(_gameManager.GameServerApi.User.UserName);

            // With the intro flag set, the intro scene is loaded by name; otherwise a new game
            // starts at once.
            if (_showIntroScene) _gameManager.LoadLevelOnAsync("GameIntroScene");
            else StartNewGame();
        }

        public void StartNewGame()
        {
            _state = LoadManagerState.CreatingNewGame;
            _gameManager.SelectAndLoadScene( "FarmIsland");
        }

        public void LoadGame()
        {
            string loadJson = string.Empty;
            // A debug save from the references takes precedence over the user's server save; the
            // debug copy is only decrypted, while the server copy is decompressed first.
            if (_gameManager.ReferencesManager.HaveSavedGameForDebug)
            {
                var testSaveData = _gameManager.ReferencesManager.GetReference(ReferencesNames.SaveGameTest);
                loadJson = AES.Decrypt(testSaveData, "<SAVE_ENCRYPTION_KEY>");
            } 
            else if (!string.IsNullOrEmpty(_gameManager.GameServerApi.User.SaveData))
            {
                var decompressedData = StringCompression.Decompress(_gameManager.GameServerApi.User.SaveData);
                loadJson = AES.Decrypt(decompressedData, "<SAVE_ENCRYPTION_KEY>");
            }

            // Submanagers are cleared before either branch, whether a save is loaded or a new game
            // starts.
            if (_gameManager.LevelManager != null)
                _gameManager.LevelManager.ClearAllSubmanagers();

            // If neither source yields data, the method falls back to a new game.
            if (!string.IsNullOrEmpty(loadJson))
            {
                CreateWorldSaveModel(loadJson);
                
                _state = LoadManagerState.LoadingGame;

                _gameManager.DisplayManager.LoaderScreen.Show();

                _gameManager.DisplayManager.LoaderScreen.ShowPlayerId(_gameManager.GameServerApi.User.UserName);

                // The scene comes from the save itself, so the player returns to the scene where
                // the game was last saved.
                _gameManager.SelectAndLoadScene(GameWorldSaveModel.PlayerSaveModel.CurrentScene);
            }
            else
            {
                StartNewGame();
            }
        }

        public void TravelToScene(string sceneName)
        {
            // The current scene is captured into the model before clearing, so InitGameSaveData
            // can restore the player in the new scene from it.
            GrabGameWorldDataToSaveModel();
            _gameManager.LevelManager.ClearAllSubmanagers();

            _state = LoadManagerState.Travel;

            _gameManager.SelectAndLoadScene(sceneName);
        }

        /// <summary>
        /// Must be called after the selected scene has loaded and the level manager's player
        /// exists; the Safe state has no case and does nothing here.
        /// </summary>
        public void InitGameSaveData()
        {
            UnityEngine.Debug.LogWarning(_state.ToString());
            switch (_state)
            {
                case LoadManagerState.CreatingNewGame:
                    _gameManager.LevelManager.SetNewGameSettings();
                    // A new game gets a model built without JSON and then captures the freshly
                    // set-up world, so later saves and travel have data to build on.
                    CreateWorldSaveModel();
                    GrabGameWorldDataToSaveModel();
                    if (_showTutorial)
                        _gameManager.DisplayManager.ShowDialogView( "TutorialHUDPanel");
                    break;
                case LoadManagerState.LoadingGame:
                    InitPlayerAndLevelFromWorldModel();
                    break;
                case LoadManagerState.Travel:
                    InitPlayerAndLevelFromWorldModel();
                    break;
            }
        }

        private void CreateWorldSaveModel(string json = "")
        {
            GameWorldSaveModel = new SaveModel(json);
        }

        private void InitPlayerAndLevelFromWorldModel()
        {
            PlayerViewController player = _gameManager.LevelManager.Player;

            player.DataSerializationController.RestoreDataFromSaveModel(GameWorldSaveModel.PlayerSaveModel);

            //level
            _gameManager.LevelManager.RestoreFromModel(GameWorldSaveModel);
        }

        public void LoadProgressOnScene( string sceneName)
        {
            // Saves first, then sets the target as the current scene in the model and loads it
            // directly through SceneManager.
            SaveGame();
            GameWorldSaveModel.PlayerSaveModel.CurrentScene = sceneName;
            SceneManager.LoadScene(sceneName);
        }

        public void SaveGame(bool onBed = false)
        {
            GrabGameWorldDataToSaveModel();
            // The onBed flag is stored in the player model, and every save also writes
            // achievements and ratings locally.
            GameWorldSaveModel.PlayerSaveModel.OnBed = onBed;
            WriteWorldSaveModelToUserSaveData();
            _gameManager.DataManager.SocialManager.AchievementsController.SaveLocalAchievements();
            _gameManager.DataManager.SocialManager.RatingsController.SaveLocalRatings();
        }

        private void GrabGameWorldDataToSaveModel()
        {
            PlayerViewController player = _gameManager.LevelManager.Player;

            GameWorldSaveModel.PlayerSaveModel = player.DataSerializationController.GetModel();

            if (GameWorldSaveModel.AllScenesSaveModel == null)
                GameWorldSaveModel.AllScenesSaveModel = new AllScenesSaveModel();

            // Scene data is keyed by the selected scene name, so data saved for other scenes stays
            // in the model across travel.
            GameWorldSaveModel.AllScenesSaveModel.ScenesData[_gameManager.LevelManager.SelectedScene] =
                _gameManager.LevelManager.GetModel();
            GameWorldSaveModel.PlayerSaveModel.CurrentScene = _gameManager.LevelManager.SelectedScene;
        }

        private void WriteWorldSaveModelToUserSaveData()
        {
            // Nothing is written until a model exists; the JSON is encrypted and then compressed,
            // the reverse of the order LoadGame uses.
            if (GameWorldSaveModel != null)
            {
                JSONObject json = GameWorldSaveModel.GetSerializedJson();
                string jsonStr = json.ToString();
                const string K = "<SAVE_ENCRYPTION_KEY>";
                _gameManager.GameServerApi.User.SaveData = StringCompression.Compress(AES.Encrypt(jsonStr, K));
                _gameManager.GameServerApi.User.IsDirty = true;
            }
        }
    }
}
