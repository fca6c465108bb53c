/*
 * Owns the NGUI root and the single active screen view, and opens dialogs and panels inside that
 * view. Initialize takes the first UIRoot with its loader, camera and full-screen text, applies
 * the resolution and frame-rate defaults, and shows the loader. InitializeMainMenu or
 * InitializeGameMenu then picks the main camera and opens the first screen. ShowScreenView
 * replaces the current screen, a dialog stays in that screen's list until its close event removes
 * it, and Update uses the list to lock player movement during a level.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.LoadingUi;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
#pragma warning disable 612
#pragma warning disable 618
    public class DisplayManager : MonoBehaviour
    {
        public LoaderScreen LoaderScreen;
        public UIRoot UIRoot { get; private set; }
        public UICamera InterfaceCamera { get; private set; }
        public Camera CurrentMainCamera { get; set; }
        public BackgroundCameraSelector CameraSelector;
        public FullScreenTextController FullScreenText { get; private set; }

        private GameManager _gameManager;
        /// <summary>
        /// The only screen view tracked. It is null until the first ShowScreenView, and the Show,
        /// Hide and SetScreenViewMode helpers only log a warning while it is null.
        /// </summary>
        private UiBaseScreenView _openedScreenView;


        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
            UIRoot = UIRoot.list[0];

            LoaderScreen = UIRoot.gameObject.GetComponentInChildren<LoaderScreen>();
            InterfaceCamera = UIRoot.gameObject.GetComponentInChildren<UICamera>();
            FullScreenText = UIRoot.gameObject.GetComponentInChildren<FullScreenTextController>();
            
            InitDefaults();

            LoaderScreen.Initialize();
            LoaderScreen.Show();
        }

        public void InitializeMainMenu()
        {
            CameraSelector = FindObjectOfType<BackgroundCameraSelector>();
            CameraSelector.Initialize(_gameManager);
            // Takes the first camera object in the selector's list that is active. At least one
            // must be active; otherwise Find returns null and GetComponent fails.
            CurrentMainCamera = CameraSelector.Cameras.Find(camera => camera.activeSelf).GetComponent<Camera>();
            ShowScreenView("MainMenuScreen");
        }

        public void InitializeGameMenu()
        {
            // Requires the level's player to exist, since its camera effects controller supplies
            // the gameplay camera.
            CurrentMainCamera = _gameManager.LevelManager.Player.PlayerCameraFxController.PlayerCamera;
            ShowScreenView("GamePlayScreen");
        }
        

        void InitDefaults()
        {
            // The aspect ratio chooses the UI reference height. At 1920x1080 the ratio is 1.78, so
            // manualHeight becomes 1080; at 1024x768 it is 1.33, giving 1536. Ratios of 1.2 or
            // less match no branch and leave the existing height.
            float ratio = (float)Screen.width / Screen.height;

            //UI scalling to ratio
            if (ratio > 1.2f && ratio < 1.45f)
                UIRoot.list[0].manualHeight = 1536;
            else
                if (ratio >= 1.45f && ratio < 1.5f)
                    UIRoot.list[0].manualHeight = 1280;
                else
                    if (ratio >= 1.5f && ratio < 1.64f)
                        UIRoot.list[0].manualHeight = 1180;
                    else
                        if (ratio >= 1.64f)
                            UIRoot.list[0].manualHeight = 1080;

            Application.targetFrameRate = 30;
        }

        void Update()
        {
            // Movement locking applies only once the level is initialized; in any other game state
            // the player is not touched.
            if (_gameManager.CurrentGameState == GameState.LevelInitialized)
            {
                if (_openedScreenView != null)
                {
                    _openedScreenView.OnUpdate(Time.deltaTime);

                    // Movement is locked while the screen asks for it or any dialog is open. This
                    // is checked every frame, so closing the last dialog releases the lock on the
                    // next Update.
                    if (_openedScreenView.LockMovement || _openedScreenView.OpenedDialogViews.Count > 0)
                        _gameManager.LevelManager.Player.LockMovement(true);
                    else
                        _gameManager.LevelManager.Player.LockMovement(false);
                }
                else _gameManager.LevelManager.Player.LockMovement(false);
            }
        }

        public UiBaseScreenView ShowScreenView(string viewPrefabName, Dictionary<string, object> showParams = null)
        {
            // The previous screen is closed before the new prefab is created, so only one screen
            // is ever tracked, and dialogs are tracked in that screen's OpenedDialogViews.
            if (_openedScreenView != null)
                _openedScreenView.Close();

            var child = GameResourcesManager.AddChildFromReference(UIRoot.list[0].gameObject, viewPrefabName);
            var newView = child.GetComponent<UiBaseScreenView>();
            // Stored before Init, so anything Init triggers that calls GetCurrentScreenView
            // already receives the new view.
            _openedScreenView = newView;
            newView.Init(_gameManager, showParams);
            return newView;
        }
        
        public UiBaseScreenView GetCurrentScreenView()
        {
            return _openedScreenView;
        }

        public void ShowCurrentScreenView()
        {
            if (_openedScreenView != null)
                _openedScreenView.Show();
            else Debug.LogWarning("No current ScreenView to show!");
        }

        public void HideCurrentScreenView()
        {
            if (_openedScreenView != null)
                _openedScreenView.Hide();
            else Debug.LogWarning("No current ScreenView to hide!");
        }

        public void SetScreenViewMode(string screenViewMode)
        {
            if (_openedScreenView != null)
                _openedScreenView.SetScreenMode(screenViewMode);
            else Debug.LogWarning("No current ScreenView to change mode!");
        }

        public UiBaseDialogView ShowDialogView(string viewPrefabName, Dictionary<string, object> showParams = null)
        {
            // Dialogs are parented under the current screen's DialogsRoot. With no current screen
            // nothing is created and null is returned, so callers must handle null.
            if (_openedScreenView != null)
            {
                var child = GameResourcesManager.AddChildFromReference(_openedScreenView.DialogsRoot, viewPrefabName);
                var newView = child.GetComponent<UiBaseDialogView>();
                newView.Init(_gameManager, showParams);
                _openedScreenView.OpenedDialogViews.Add(newView);
                // The close callback removes the dialog from the screen's list, and that removal
                // is what lets Update release the movement lock.
                newView.OnCloseAction += OnDialogClosed;

                return newView;
            }
            return null;
        }

        void OnDialogClosed(UiBaseView dialogView)
        {
            // Only the current screen's list is searched, so a dialog that closes after its screen
            // has been replaced is not found and produces the warning.
            if (_openedScreenView.OpenedDialogViews.Contains(dialogView))
                _openedScreenView.OpenedDialogViews.Remove(dialogView);
            else Debug.LogWarning("Dialog window closed and missing in current ScreenView");
        }

        public UiBasePanelView ShowPanelView(string viewPrefabName, Dictionary<string, object> showParams = null)
        {
            // Panels are created under PanelsRoot but, unlike dialogs, are not recorded anywhere,
            // so they never affect movement locking.
            if (_openedScreenView != null)
            {
                var child = GameResourcesManager.AddChildFromReference(_openedScreenView.PanelsRoot, viewPrefabName);
                var newView = child.GetComponent<UiBasePanelView>();
                newView.Init(_gameManager, showParams);
                return newView;
            }
            return null;
        }
    }
}
