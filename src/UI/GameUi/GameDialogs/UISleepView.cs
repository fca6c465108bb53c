/*
 * Sleep dialog tied to infection: Update closes it on any frame where the player's infection is
 * below 98, so it stays up only while infection is 98 or more. Its buttons either save and exit to
 * the main menu, or open the shop on top.
 */
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameDialogs
{
    public class UiSleepView : UiBaseDialogView
    {
        public GameObject CloseWindowButton;
        public GameObject SaveAndExitButton;
        public GameObject OpenShopButton;

        protected override void OnInitialize()
        {
            UIEventListener.Get(SaveAndExitButton).onClick += SaveAndExitButtonClicked;
            UIEventListener.Get(OpenShopButton).onClick += OpenShopButtonClicked;
        }

        private void SaveAndExitButtonClicked(GameObject go)
        {
            // Saves with SaveGame(false), closes this dialog, then loads the main menu.
            GameManager.DataManager.SaveLoadManager.SaveGame(false);
            Close();
            OnExitClicked();
        }

        private void OpenShopButtonClicked(GameObject go)
        {
            GameManager.DisplayManager.ShowDialogView("IngameShopDialogView");
        }

        private void OnExitClicked()
        {
            GameManager.LoadMainMenu();
        }

        private void Update()
        {
            // Checked every frame; e.g. infection at 97.5 closes the dialog at once.
            if (GameManager.LevelManager.Player.PlayerStatsController.Infection.CurrentValue < 98)
                Close();
        }

        private void CloseWindow(GameObject go)
        {
            Close();
        }
    }
}
