/*
 * In-game dialog with a button that shows the loader screen with the player's user name and starts
 * loading the saved game, and a back button that just closes. Handlers are assigned with = rather
 * than +=, replacing any earlier click handler on these buttons.
 */
using Assets.Scripts.UI.MainMenuUi.MainMenuOthers;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameDialogs
{
    public class UiIngameLoadSaveView : UiBaseDialogView
    {
        public UiMenuButton LoadGameButton;
        public UiMenuButton BackButton;

        protected override void OnInitialize()
        {
            UIEventListener.Get(LoadGameButton.gameObject).onClick = LoadGameButtonClicked;
            UIEventListener.Get(BackButton.gameObject).onClick = BackButtonClicked;
        }

        public void LoadGameButtonClicked(GameObject go)
        {
            GameManager.DisplayManager.LoaderScreen.Show();
            GameManager.DisplayManager.LoaderScreen.ShowPlayerId(GameManager.GameServerApi.User.UserName);
            GameManager.DataManager.SaveLoadManager.LoadGame();

            Close();
        }

        private void BackButtonClicked(GameObject go)
        {
            Close();
        }
    }
}
