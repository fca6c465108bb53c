/*
 * Brings the player's account online and then obtains the game's reference data from a server
 * download, a previously downloaded local file or dev-mode data. Initialize must supply the
 * GameManager first, since every step reads its GameServerApi and ReferencesManager.
 * LoadReferences logs in or signs up, and WaitForReadyToPlay polls the service's ReadyToPlay flag
 * while advancing the loader screen. LoadReferencesWhenReadyToPlay then either finishes at once or
 * starts LoadReferencesCoroutine. That coroutine polls the public RefLoadStatus field and records
 * the accepted reference version in PlayerPrefs under ReferenceVersion, and each of its outcomes
 * raises OnReferencesLoaded.
 */
using System.Collections;
using Assets.Scripts.Network;
using Assets.Scripts.Network.Models;
using UnityEngine;

namespace Assets.Scripts.Controllers.MainManagers.GameReferences
{
    public class ReferencesLoader : MonoBehaviour
    {
        /// <summary>
        /// Raised once reference data is loaded, whichever path supplied it; it is null-checked
        /// before each call, so a subscriber is optional.
        /// </summary>
        public System.Action OnReferencesLoaded;
        /// <summary>
        /// Progress of the server reference download; this class only ever writes None and Abort to
        /// it, so the waits in LoadReferencesCoroutine end early only when it is advanced from
        /// outside.
        /// </summary>
        public RefLoadStatus RefLoadStatus;

        private GameManager _gameManager;

        /// <summary>
        /// Must run before LoadReferences, because _gameManager is dereferenced without a null
        /// check in every method below.
        /// </summary>
        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
        }

        public void LoadReferences()
        {
			ParseRestGameServerApi networkService = _gameManager.GameServerApi;
            var userData = networkService.LocalUserData;
            // No stored user data means a default user is created and signed up, and ReadyToPlay
            // is set at once, so the wait loop below is skipped on its first check. With stored
            // data, the JSON is parsed back into a ParseUser and used to log in, and ReadyToPlay
            // is left to the service.
            if (string.IsNullOrEmpty(userData))
            {
                Debug.Log("Local user data NOT found...");
                networkService.CreateDefaultUserModel(0);
                networkService.SignUpAndLogin(networkService.User.UserName, networkService.User.Password);
                networkService.ReadyToPlay = true;
            }
            else
            {
                Debug.Log("Local user data found...");
                networkService.User = new ParseUser(userData);
                Debug.Log("Created user from local data...  " + userData);
                networkService.LogIn(networkService.User.UserName, networkService.User.Password, string.Empty);
            }

            Debug.Log("READY_TO_PLAY = " + networkService.ReadyToPlay);
            // Runs the wait as a coroutine so frames keep rendering while the login completes.
            StartCoroutine(WaitForReadyToPlay());
        }

        private IEnumerator WaitForReadyToPlay()
        {
            Debug.Log("WAIT ReadyToPlay?");
            ParseRestGameServerApi networkService = _gameManager.GameServerApi;
            // Polls every 0.2 seconds for up to 10 seconds. The bar shows 1 - timeout/10: with 8
            // seconds left it is 0.2 under connection_to_server, with 6 left it is 0.4 under
            // planting_trees, and below 5 seconds it is no longer updated.
            var timeout = 10f;
            var initialTimeOut = timeout;
            while (timeout > 0 && networkService.ReadyToPlay == false)
            {
                yield return new WaitForSeconds(0.2f);
                if (timeout > 7)
                {
                    _gameManager.DisplayManager.LoaderScreen.SetProgressBarFillAmount(1f - timeout/initialTimeOut, "connection_to_server");
                }
                else if (timeout > 5)
                {
                    _gameManager.DisplayManager.LoaderScreen.SetProgressBarFillAmount(1f - timeout / initialTimeOut, "planting_trees");
                }
                timeout -= 0.2f;
            }

            // Both outcomes continue with the reference load; a timeout only logs a warning, so
            // loading goes ahead even if the login never finished.
            if (networkService.ReadyToPlay == true)
            {
                _gameManager.DisplayManager.LoaderScreen.SetProgressBarFillAmount(0.5f, "awaking_animals");
                Debug.Log("WAIT FINISHED READY_TO_PLAY = " + networkService.ReadyToPlay);
                LoadReferencesWhenReadyToPlay();
            }
            else
            {
                Debug.LogWarning("READY TO PLAY TIMEOUT!");
                LoadReferencesWhenReadyToPlay();
            }
        }

        private void LoadReferencesWhenReadyToPlay()
        {
            // When the dev-mode load with false reports success, loading ends here and the
            // coroutine is never started.
            if (_gameManager.ReferencesManager.LoadReferencesDevMode(false))
            {
                if (OnReferencesLoaded != null)
                    OnReferencesLoaded();
            }
            else
            {
                StartCoroutine(LoadReferencesCoroutine());
            }
        }

        private IEnumerator LoadReferencesCoroutine()
        {
            Debug.Log("START LoadReferencesCoroutine");

            // -1000 marks that no usable local reference file exists; the final check compares
            // against it to choose dev-mode loading over the local file.
            int localRefVersion = -1000;

            ReferencesManager refManager = _gameManager.ReferencesManager;
            ParseRestGameServerApi networkService = _gameManager.GameServerApi;

            // A stored build version that differs from ReferencesManager.BuildVersion deletes the
            // local file and resets any stored ReferenceVersion, forcing a fresh download.
            // BuildVersion itself is not written here.
            if (PlayerPrefs.HasKey("BuildVersion"))
            {
                int localBuildVer = PlayerPrefs.GetInt("BuildVersion");
                int recentBuildVer = refManager.BuildVersion;
                if (localBuildVer != recentBuildVer)
                {
                    Debug.Log(string.Format("LocalBuildVer != RecentBuildVer ({0} != {1})", localBuildVer, recentBuildVer));
                    System.IO.File.Delete(refManager.LocalRefsPath);
                    localRefVersion = -1000;
                    if (PlayerPrefs.HasKey("ReferenceVersion"))
                        PlayerPrefs.SetInt("ReferenceVersion", -1000);
                }
                else
                {
                    Debug.Log(string.Format("LocalBuildVer == RecentBuildVer ({0} == {1})", localBuildVer, recentBuildVer));
                }
            }

            //Проверяем обновление файла с константами
            if (System.IO.File.Exists(_gameManager.ReferencesManager.LocalRefsPath))
            {
                // The stored version counts only while the file exists; with no file,
                // localRefVersion stays -1000 even if a ReferenceVersion is stored.
                if (PlayerPrefs.HasKey("ReferenceVersion"))
                {
                    localRefVersion = PlayerPrefs.GetInt("ReferenceVersion");
                }
                else
                {
                    //Пользователь зашёл без версии файла рефренсов, скидываем файл для его обновления
                    Debug.Log("DeleteFile because ReferenceVersion Not Found");
                    System.IO.File.Delete(refManager.LocalRefsPath);
                    localRefVersion = -1000;
                }
            }

            Debug.Log("Check local ReferenceVersion = " + localRefVersion);
            // Resets status and remote version before the request so values left from an earlier
            // run cannot satisfy the waits below.
            RefLoadStatus = RefLoadStatus.None;
            refManager.RemoteRefVersion = -1000;

            Debug.Log("RefLoadStatus" + RefLoadStatus);
            // Without a login the server is skipped: dev-mode data with true is loaded, the event
            // fires and the coroutine stops.
            if (networkService.User.IsLoggedIn)
            {
                Debug.Log("User is LoggedIn, then try load refs from server");
                networkService.LoadReferences(localRefVersion, _gameManager, this);
            }
            else
            {
                Debug.Log("User is NOT LoggedIn, LoadReferencesDevMode");
                refManager.LoadReferencesDevMode(true);

                if (OnReferencesLoaded != null)
                    OnReferencesLoaded();

                Debug.Log("STOP LoadReferencesCoroutine");
                yield break;
            }

            //ждём загрузки версии файла Const
            float timeout = 3f;
            // Runs only while the status is LoadingRefsInfo, for at most 3 seconds in 0.5-second
            // steps; if the status is still None the loop is skipped at once.
            while (timeout > 0 && RefLoadStatus == RefLoadStatus.LoadingRefsInfo)
            {
                yield return new WaitForSeconds(0.5f);
                timeout -= 0.5f;
                Debug.Log("WAIT LoadingRefsInfo timeout = " + timeout);
            }

            if (RefLoadStatus != RefLoadStatus.RefsFileWritten)
            {
                timeout = 20f;
                // Waits up to 20 more seconds for a written file or a failure; on timeout the
                // status is left as it was, and that status selects one of the branches below.
                while (RefLoadStatus != RefLoadStatus.RefsFileWritten && RefLoadStatus != RefLoadStatus.RefsLoadFailed && timeout > 0)
                {
                    yield return new WaitForSeconds(0.5f);
                    timeout -= 0.5f;
                    Debug.Log("WAIT RefsFileWritten timeout = " + timeout);
                }

                if (RefLoadStatus == RefLoadStatus.RefsFileWritten)
                {
                    Debug.Log("Save RemoteRefsVersion to local after zip was written");
                    PlayerPrefs.SetInt("ReferenceVersion", refManager.RemoteRefVersion);
                }
                else if (RefLoadStatus == RefLoadStatus.RefsFileLoaded)
                {
                    // RefsFileLoaded can remain here only after that timeout; it gets another 20
                    // seconds counted per frame, and the remote version is stored only if the
                    // write completed.
                    timeout = 20f;
                    while (RefLoadStatus != RefLoadStatus.RefsFileWritten && timeout > 0)
                    {
                        yield return new WaitForEndOfFrame();
                        timeout -= Time.deltaTime;
                        Debug.Log("WAIT fileWritten?");
                    }
                    Debug.Log("STOP fileWritten!");

                    Debug.Log("SET local ReferenceVersion = " + refManager.RemoteRefVersion);
                    PlayerPrefs.SetInt("ReferenceVersion", RefLoadStatus == RefLoadStatus.RefsFileWritten ? refManager.RemoteRefVersion : localRefVersion);
                }
                else
                {
                    // A failure or any other leftover state becomes Abort, and the stored
                    // ReferenceVersion is not touched in this branch.
                    RefLoadStatus = RefLoadStatus.Abort;
                }

            }
            else
            {
                Debug.Log("FileWritten!");
                Debug.Log("SET local ReferenceVersion = " + refManager.RemoteRefVersion);
                PlayerPrefs.SetInt("ReferenceVersion", refManager.RemoteRefVersion);
            }

            //Всесто локального - ставим последнюю версию
            if (localRefVersion == -1000 && RefLoadStatus != RefLoadStatus.RefsFileWritten)
            {
                // No local file existed and nothing was written this run, so dev-mode data is the
                // only source left.
                Debug.Log("locacl references NOT FOUND - load refs in dev mode...");
                refManager.LoadReferencesDevMode(true);
            }
            else
            {
                // For example, local version 5 with a failed download keeps 5 and reloads the old
                // file, while a written download of version 7 stores 7 and loads the new file.
                Debug.Log("SET local ReferenceVersion = " + refManager.RemoteRefVersion);
                PlayerPrefs.SetInt("ReferenceVersion", RefLoadStatus == RefLoadStatus.RefsFileWritten ? refManager.RemoteRefVersion : localRefVersion);
                refManager.LoadLocalReferences();
            }

            // Reached whether the data came from the server, the old file or dev mode.
            if (OnReferencesLoaded != null)
                OnReferencesLoaded();
        }
    }
}
