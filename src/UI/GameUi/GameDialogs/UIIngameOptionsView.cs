/*
 * In-game options menu. On open it switches the current screen to the "HUD_Empty" mode and wires
 * the save, shop, respawn, exit and close buttons. Respawn and close switch back to the previous
 * screen mode and close; saving does the same, but only after a confirmation dialog. Exit loads
 * the main menu, and shop opens a dialog on top while this one stays open.
 */
using Assets.Scripts.UI.MainMenuUi.MainMenuDialogs;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Controllers;

namespace Assets.Scripts.UI.GameUi.GameDialogs
{
    public class UiIngameOptionsView : UiBaseDialogView
    {
        public GameObject CloseWindowButton;
        public GameObject SaveButton;
        public GameObject ShopButton;
        public GameObject RespawnButton;
        public GameObject ExitButton;

        protected override void OnInitialize()
        {
            UIEventListener.Get(SaveButton).onClick += OnSaveClicked;
            UIEventListener.Get(ShopButton).onClick += OnShopClicked;
            UIEventListener.Get(RespawnButton).onClick += OnRespawnClicked;
            UIEventListener.Get(ExitButton).onClick += OnExitClicked;
            UIEventListener.Get(CloseWindowButton).onClick += OnCloseClicked;

            // SwitchToPreviousScreenMode in the handlers below undoes the mode set here.
            CurrentScreen.SetScreenMode("HUD_Empty");
        }

        private void OnErrorLogButtonClicked(GameObject go)
        {
            GameManager.DisplayManager.ShowDialogView("ErrorsLogPanel");
            Close();
        }

        private void OnSaveClicked(GameObject go)
        {
            var args = new Dictionary<string, object>()
            {
                {"text", "ui-overwrite_saved_game"}, 
                {"title", "ui-warning"}
            };

            // Title and text are passed as localization keys, which the warning dialog reads from
            // its "text" and "title" entries.
            var confirmDialog = GameManager.DisplayManager.ShowDialogView("ConfirmDialog", args);
            var confirmViewController = confirmDialog as UiConfirmDialogView;
            // Saving runs only on confirm; dismissing the confirm dialog with Back leaves this
            // menu open and the game unsaved.
            confirmViewController.OnConfirm += SaveGame;
        }

        private void SaveGame()
        {
            GameManager.DataManager.SaveLoadManager.SaveGame(false);
            CurrentScreen.SwitchToPreviousScreenMode();
            Close();
        }

        private void RespawnCarClicked(GameObject go)
        {
            GameManager.LevelManager.TransportManager.RespawnCar();
            CurrentScreen.SwitchToPreviousScreenMode();
            Close();
        }

        private void OnShopClicked(GameObject go)
        {
            // Opened on top without closing this menu.
            GameManager.DisplayManager.ShowDialogView("IngameShopDialogView");
        }

        private void OnHelpClicked(GameObject go)
        {
            GameManager.DisplayManager.ShowDialogView("GameHelpDialogView");
            Close();
        }

        private void OnRespawnClicked(GameObject go)
        {
            // Respawns the player through the movement controller's respawn controller, then
            // restores the screen mode.
            GameManager.LevelManager.Player.PlayerMovementController.RespawnController.Respawn();
            CurrentScreen.SwitchToPreviousScreenMode();
            Close();
        }

        private void OnExitClicked(GameObject go)
        {
            // Loads the main menu directly, with no save and without closing this dialog.
            GameManager.LoadMainMenu();
        }

        public void OnAchievementsClicked(GameObject go)
        {
            GameManager.DataManager.SocialManager.AchievementsController.ShowUI();
        }

        private void OnRatingsClicked(GameObject go)
        {
            GameManager.DataManager.SocialManager.RatingsController.ShowUI();
        }

        private void OnCloseClicked(GameObject go)
        {
            CurrentScreen.SwitchToPreviousScreenMode();
            Close();
        }
    }
}
