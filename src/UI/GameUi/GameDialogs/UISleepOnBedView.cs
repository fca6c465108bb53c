/*
 * Dialog shown for sleeping on a bed. Save and exit stores the game with SaveGame(true), then
 * loads the main menu and closes. The close button only closes the dialog.
 */
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameDialogs
{
    public class UiSleepOnBedView : UiBaseDialogView
    {
        public GameObject CloseWindowButton;
        public GameObject SaveAndExitButton;

        protected override void OnInitialize()
        {
            UIEventListener.Get(SaveAndExitButton).onClick += SaveAndExitButtonClicked;
            UIEventListener.Get(CloseWindowButton).onClick += CloseWindow;
        }

        private void SaveAndExitButtonClicked(GameObject go)
        {
            GameManager.DataManager.SaveLoadManager.SaveGame(true);
            // The save is made before the main menu load begins.
            OnExitClicked();
        }

        private void OnExitClicked()
        {
            GameManager.LoadMainMenu();
            Close();
        }

        private void CloseWindow(GameObject go)
        {
            Close();
        }
    }
}
