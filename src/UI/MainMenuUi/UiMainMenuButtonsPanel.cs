/*
 * Main-menu button panel. It starts a new game after a confirm dialog, continues the saved game,
 * opens options or quits. It also sets up the language selector widget.
 */
using UnityEngine;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.MainMenuUi.MainMenuDialogs;
using Assets.Scripts.UI.MainMenuUi.MainMenuOthers;
using System.Collections.Generic;


namespace Assets.Scripts.UI.MainMenuUi
{
	public class UiMainMenuButtonsPanel : UiBasePanelView {
		
		public LanguageSelector LanguageWidget;
		public GameObject NewGameButton, ContinueGameButton, OptionsButton, ExitButton;

		protected override void OnInitialize()
		{
			// Hands the game manager to the language widget; its OnInitialize reads the current
			// language from the settings manager.
			LanguageWidget.Initialize(GameManager);

			UIEventListener.Get(NewGameButton).onClick = NewGameClicked;
			UIEventListener.Get(ContinueGameButton).onClick = ContinueGameClicked;
			UIEventListener.Get(OptionsButton).onClick = OptionsClicked;
			UIEventListener.Get(ExitButton).onClick = ExitClicked;
		}

		private void NewGameClicked(GameObject go)
		{
			// Sends the settings before the confirm dialog opens, so they go out whether or not
			// the player confirms.
			GameManager.DataManager.SettingsManager.SendSettings();
            var props = new Dictionary<string, object>()
            {
                {"text", "ui-confirm_delete_progress"},
                {"title", "ui-warning"}
            };

            // StartNewGame runs only after the player confirms; the cast assumes "ConfirmDialog"
            // produces a UiConfirmDialogView.
            var dialog = GameManager.DisplayManager.ShowDialogView("ConfirmDialog", props);

            (dialog as UiConfirmDialogView).OnConfirm += StartNewGame;
		}
		
		private void ContinueGameClicked(GameObject go)
		{
			GameManager.DataManager.SettingsManager.SendSettings();
			ContinueGame();
		}
		
		private void ContinueGame()
		{
			GameManager.DataManager.SaveLoadManager.LoadGame();
			Close();
		}
		
		private void StartNewGame()
		{
			GameManager.DataManager.SaveLoadManager.StartIntro();
			Close();
		}

		private void OptionsClicked(GameObject go)
		{
			// Hides the buttons while the options dialog is open; its Back button shows them
			// again.
			GameManager.DisplayManager.ShowDialogView("MainMenuOptionsDialog", null);
			GameManager.DisplayManager.SetScreenViewMode("HideMainMenuButtons");
		}

		private void OnShopClicked(GameObject go)
		{
			GameManager.DisplayManager.ShowDialogView("IngameShopDialogView", null);
		}

		private void	ExitClicked(GameObject go)
		{
			Application.Quit();
		}
		
		private void AchievementsClicked(GameObject go)
		{
			GameManager.DataManager.SocialManager.AchievementsController.ShowUI();
		}
		
		private void RatingsClicked(GameObject go)
		{
			GameManager.DataManager.SocialManager.RatingsController.ShowUI();
		}
	}
}
