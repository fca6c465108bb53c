/*
 * Shows the flag of the current UI language and, on each click, asks the settings manager for the
 * next language and shows that flag.
 */
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.GameUi.HUD;
using System.Collections.Generic;

namespace Assets.Scripts.UI.MainMenuUi.MainMenuOthers
{
	public class LanguageSelector : UiBaseWidget {

		public UISprite FlagSprite;

		/// <summary>
		/// Maps the language names returned by the settings manager to flag sprite names.
		/// </summary>
		Dictionary<string, string> _langToFlag;

		protected override void OnInitialize()
		{
			InitializeSprites();
			GetLanguageFromSettings();
		}

		private void GetLanguageFromSettings()
		{
			// Throws KeyNotFoundException if the current language is missing from the map, so
			// InitializeSprites must run first.
			FlagSprite.spriteName = _langToFlag[GameManager.DataManager.SettingsManager.GetCurrentLanguage()];
		}

		/// <summary>
		/// The settings manager chooses the next language; this handler only swaps the flag sprite.
		/// </summary>
		private void OnClick()
		{
			var lang = GameManager.DataManager.SettingsManager.SetNextLanguage();
			FlagSprite.spriteName = _langToFlag[lang];
		}

		private void InitializeSprites()
		{
			_langToFlag = new Dictionary<string, string>();

			_langToFlag.Add("English", "Flag_UsEng");
			_langToFlag.Add("Russian", "Flag_Russia");
			_langToFlag.Add("Italian", "Flag_Italy");
			_langToFlag.Add("German", "Flag_Germany");
			_langToFlag.Add("French", "Flag_France");
			_langToFlag.Add("Spanish", "Flag_Spain");
			_langToFlag.Add("Portuguese", "Flag_Portugal"); 
			_langToFlag.Add("Turkish","Flag_Turkey");
			_langToFlag.Add("Polish", "Flag_Poland");
		}
	}
}
