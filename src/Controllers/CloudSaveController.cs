/*
 * Manages Google Play Games saved games. A player picks a slot in the platform's selection UI, and
 * the slot is opened, or first written when its description is empty. Then either its bytes are
 * read into a SaveDataBundle, or a bundle is committed to it with updated play time and
 * description. Each step continues in an asynchronous callback. The opened slot's metadata, the
 * current bundle and the load listeners are static, so every instance sees the last opened slot.
 * Initialize must run before SaveGame, because the commit reads play time through the GameManager.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Models;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace Assets.Scripts.Controllers
{
    public class CloudSaveController : MonoBehaviour
    {
        /// <summary>
        /// This field is static, so every CloudSaveController shares one saved-games controller,
        /// which only the first Initialize call creates and gives a GameManager.
        /// </summary>
        private static GooglePlaySavedGamesController _googleCloudSaveSystem;
        private GameManager _gameManager;

        public void Initialize(GameManager gameManager)
        {
            // Later calls still replace this component's own GameManager, which OnLevelSaved uses
            // to open its dialog.
            _gameManager = gameManager;

            if (_googleCloudSaveSystem == null)
            {
                _googleCloudSaveSystem = new GooglePlaySavedGamesController();
                _googleCloudSaveSystem.Initialize(_gameManager);
            }
        }

        public void LoadGame()
        {
        }

        public void Save()
        {
        }

        private void OnLevelSaved(bool success)
        {
            // The dialog gets fixed text and title keys, and the success flag does not change
            // them.
            var viewData = new Dictionary<string, object>
            {
                {"text", "ui-cloud_save_successful"},
                {"title", "ui-warning"},
            };

            _gameManager.DisplayManager.ShowDialogView("WarningDialog", viewData);
        }
    }

    public class GooglePlaySavedGamesController
    {
        /// <summary>
        /// _saveBundleMetadata is the metadata of the slot last opened or committed.
        /// CommitSaveToCloud writes to that slot's filename, which ties a later save to the slot
        /// chosen earlier.
        /// </summary>
        private static SaveDataBundle _currentSaveBundle;
        private static ISavedGameMetadata _saveBundleMetadata;
        public static Action OnSaveGameSelected;
        /// <summary>
        /// OnSaveLoaded fires once: LoadGame invokes it after a successful read and then sets it to
        /// null, dropping every handler added since.
        /// </summary>
        public static Action<SaveDataBundle> OnSaveLoaded;
        /// <summary>
        /// LastSaveString becomes the content of the first bundle that CreateNewSave writes into an
        /// empty slot.
        /// </summary>
        public static string LastSaveString;
        private GameManager _gameManager;
        private Action<bool> _onGameSavedAction;
        private bool _needToSaveGame;

        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
        }

        public SaveDataBundle CurrentSave
        {
            get { return _currentSaveBundle; }
            set { _currentSaveBundle = value; }
        }

        public void ShowSaveSystemUI(ILocalUser user, Action<SelectUIStatus, ISavedGameMetadata> callback,
            bool allowCreateNew = true, bool allowDelete = true)
        {
            // The platform UI lists at most six saves under a title made of the user's name
            // followed by "'s saves".
            const uint maxNumToDisplay = 6;
            var savedGames = PlayGamesPlatform.Instance.SavedGame;
            if (savedGames != null)
                savedGames.ShowSelectSavedGameUI(
                    user.userName + "'s saves",
                    maxNumToDisplay,
                    allowCreateNew,
                    allowDelete,
                    (status, saveGame) =>
                    {
                        // Only a selected save goes on; any other status leaves callback uncalled,
                        // so the caller's chain stops there.
                        if (status == SelectUIStatus.SavedGameSelected)
                        {
                            if (callback != null)
                                callback.Invoke(status, saveGame);
                            if (OnSaveGameSelected != null && status == SelectUIStatus.SavedGameSelected)
                                OnSaveGameSelected();
                        }
                    }
                );
            else
                Debug.LogError("Save Game client is null...");
        }
        
        private static void CreateNewSave(ISavedGameMetadata save,
            Action<ISavedGameMetadata> saveCreatedCallback)
        {
            var client = PlayGamesPlatform.Instance.SavedGame;
            // The new played time adds the whole seconds since app start to the slot's total. For
            // example, 5 min plus 42.7 s since start gives 5 min 42 s.
            var builder = new SavedGameMetadataUpdate.Builder()
                .WithUpdatedPlayedTime(save.TotalTimePlayed.Add(new TimeSpan(0, 0, (int) Time.realtimeSinceStartup)))
                .WithUpdatedDescription("Saved at " + DateTime.Now);
            var updatedMetadata = builder.Build();
            // The bundle is built from whatever LastSaveString holds when this runs.
            var newBundle = new SaveDataBundle(LastSaveString);
            client.CommitUpdate(save, updatedMetadata, SaveDataBundle.ToByteArray(newBundle),
                (status, game) =>
                {
                    // saveCreatedCallback runs only on success; a failed commit is only logged,
                    // which ends the chain.
                    if (status == SavedGameRequestStatus.Success)
                    {
                        _saveBundleMetadata = game;
                        if (saveCreatedCallback != null)
                            saveCreatedCallback(game);
                    }
                    Debug.Log("Creating new save finished with status :" + status);
                });
        }

        private static void OpenSavedGame(ISavedGameMetadata savedGame, Action<ISavedGameMetadata> callback)
        {
            // A null savedGame does nothing and never invokes callback. An already open one is
            // handed straight back to callback without another open request.
            if (savedGame != null)
                if (!savedGame.IsOpen)
                {
                    var client = PlayGamesPlatform.Instance.SavedGame;
                    // An empty filename gets a random one: Unity's integer Random.Range excludes
                    // its maximum, so the name is "Save" plus a number from 1000000 to 9999998. On
                    // conflicts, the copy with the longest playtime is kept.
                    client.OpenWithAutomaticConflictResolution(savedGame.Filename != string.Empty ? savedGame.Filename : "Save" + UnityEngine.Random.Range(1000000, 9999999).ToString(), 
                        DataSource.ReadCacheOrNetwork,
                        ConflictResolutionStrategy.UseLongestPlaytime,
                        (reqStatus, openedGame) =>
                        {
                            // callback runs only after a successful open, and receives the opened
                            // metadata, which also becomes the shared current slot.
                            if (reqStatus == SavedGameRequestStatus.Success)
                            {
                                _saveBundleMetadata = openedGame;

                                if (callback != null)
                                    callback(_saveBundleMetadata);
                            }
                        });
                }
                else if (callback != null)
                    callback(savedGame);
        }

        public void LoadSavedGame(ILocalUser user, Action<SaveDataBundle> onSaveLoadedCallback)
        {
            // The handler joins the static event and stays until a read succeeds, so repeated
            // calls stack handlers that all fire on the next load.
            if (onSaveLoadedCallback != null)
                OnSaveLoaded += onSaveLoadedCallback;
            // Create and delete are turned off, so only existing slots can be loaded.
            ShowSaveSystemUI(user, LoadGame, false, false);
        }

        private static void LoadGame(SelectUIStatus status, ISavedGameMetadata game)
        {
            if (status == SelectUIStatus.SavedGameSelected)
                OpenSavedGame(game, (openedGame) =>
                {
                    // An empty description marks a slot not yet written. CreateNewSave commits it
                    // first, then LoadGame runs again with the committed metadata, whose
                    // description was just set, so that second pass reads the data.
                    if (game.Description == null || game.Description == string.Empty)
                    {
                        CreateNewSave(openedGame, (newlySavedGame) => LoadGame(SelectUIStatus.SavedGameSelected, newlySavedGame));
                    }
                    else
                    {
                        Debug.Log("Loading save from: " + openedGame.Filename +
                                  "\n" + openedGame.Description +
                                  "\nOpened = " + openedGame.IsOpen);
                        _saveBundleMetadata = openedGame;
                        var client = PlayGamesPlatform.Instance.SavedGame;
                        client.ReadBinaryData(openedGame, (reqStatus, data) =>
                        {
                            Debug.Log("Reading save finished with status: " + reqStatus);
                            if (reqStatus == SavedGameRequestStatus.Success)
                            {
                                // FromByteArray returns null for empty or unreadable data, so
                                // handlers can receive null and _currentSaveBundle can become
                                // null.
                                var deserialized = SaveDataBundle.FromByteArray(data);
                                _currentSaveBundle = deserialized;
                                if (OnSaveLoaded != null)
                                {
                                    OnSaveLoaded(deserialized);
                                    OnSaveLoaded = null;
                                }
                            }
                        });
                    }
                });
        }

        public void SaveGameWithSelection(SaveDataBundle file, Action<bool> callback)
        {
            // The bundle and callback wait in fields until the slot choice arrives in
            // SlotToSaveGameSelected. A second call before then replaces both, and CurrentSave is
            // static, so it is shared.
            CurrentSave = file;
            _needToSaveGame = true;
            _onGameSavedAction = callback;
            // The default arguments allow creating and deleting slots here.
            ShowSaveSystemUI(PlayGamesPlatform.Instance.localUser, SlotToSaveGameSelected);
        }
        
        private void SlotToSaveGameSelected(SelectUIStatus status, ISavedGameMetadata game)
        {
            if (status == SelectUIStatus.SavedGameSelected)
            {
                OpenSavedGame(game, (openedGame) =>
                {
                    // A new, empty slot is first filled by CreateNewSave with LastSaveString and
                    // then overwritten by SaveGame with CurrentSave; an existing slot is
                    // overwritten directly.
                    if (game.Description == null || game.Description == string.Empty)
                    {
                        CreateNewSave(openedGame,
                            newlySavedGame => SaveGame(CurrentSave, _onGameSavedAction));
                    }
                    else
                    {
                        SaveGame(CurrentSave, _onGameSavedAction);
                    }
                });
            }
        }

        public void SaveGame(SaveDataBundle file, Action<bool> callback)
        {
            // "undefined" is the filename used only when no slot metadata with a filename has been
            // opened or committed yet.
            CommitSaveToCloud(file, "undefined", callback, _gameManager);
        }
        
        private static void CommitSaveToCloud(SaveDataBundle file, string fileName, Action<bool> callback, GameManager gameManager)
        {
            var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            // The last known slot is reopened by filename rather than by reusing its metadata
            // object.
            savedGameClient.OpenWithAutomaticConflictResolution(_saveBundleMetadata != null && _saveBundleMetadata.Filename != string.Empty
                    ? _saveBundleMetadata.Filename : fileName,
                DataSource.ReadCacheOrNetwork,
                ConflictResolutionStrategy.UseLongestPlaytime,
                (reqStatus, openedGame) =>
                {
                    if (reqStatus == SavedGameRequestStatus.Success)
                    {
                        _saveBundleMetadata = openedGame;
                        var builder = new SavedGameMetadataUpdate.Builder();

                        var player = gameManager.LevelManager.Player;
                        // Example: TotalSecondsPlayed 100 and a StartGameTime 50 s ago give
                        // newTimespan 150, so a slot showing 10 min is updated to 12 min 30 s.
                        // Resetting StartGameTime makes the next delta start at this save.
                        var secondsPlayedDelta = (int)DateTime.Now.Subtract(player.PlayerStatsController.StartGameTime).TotalSeconds;
                        var newTimespan = player.PlayerStatsController.TotalSecondsPlayed + secondsPlayedDelta;
                        player.PlayerStatsController.StartGameTime = DateTime.Now;

                        builder = builder.WithUpdatedPlayedTime(_saveBundleMetadata.TotalTimePlayed.Add(TimeSpan.FromSeconds(newTimespan)))
                            .WithUpdatedDescription("Saved game at " + DateTime.Now);
                        var updatedMetadata = builder.Build();

                        savedGameClient.CommitUpdate(_saveBundleMetadata, updatedMetadata,
                            SaveDataBundle.ToByteArray(file), (status, game) =>
                            {
                                // The shared metadata and current bundle change only on success.
                                // callback still receives the outcome either way.
                                if (status == SavedGameRequestStatus.Success)
                                {
                                    _saveBundleMetadata = game;
                                    _currentSaveBundle = file;
                                }
                                // Reports the commit result. If opening the file fails, the
                                // callback receives false.
                                if (callback != null)
                                    callback(status == SavedGameRequestStatus.Success);
                            });
                    }
                    else if (callback != null)
                        callback(false);
                });
        }
    }
}
