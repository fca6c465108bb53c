/*
 * Main-menu screen that initialises the buttons panel, starts the looping theme music and shows or
 * hides the panel by mode name.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.UI.UiBaseControllers;

namespace Assets.Scripts.UI.MainMenuUi
{
	public class UiMainMenuScreenView : UiBaseScreenView
	{
		public UiMainMenuButtonsPanel MenuButtonsPanel;
		
		protected override void OnInitialize()
		{
			MenuButtonsPanel.Init(GameManager, ShowParams);

			SoundManager.Instance.PlayMusic("main_theme_music", 0f, 1f, true);
		}

		public override void SetScreenMode(string screenModeName)
		{
			// Mode names that match neither string are ignored.
			if (screenModeName == "HideMainMenuButtons")
				MenuButtonsPanel.Hide();
			else if (screenModeName == "ShowMainMenuButtons")
				MenuButtonsPanel.Show();
		}

		public override void OnClose()
		{

		}
	}
}
