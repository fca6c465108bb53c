/*
 * Runs the main-menu options dialog, which has three tabs (video, audio and controls), each a grid
 * of slider widgets. OnInitialize wires the buttons, adds one slider per setting from the
 * "SettingsScrollBar" reference, labels it, opens the video tab and then calls InitSettings.
 * InitSettings copies the settings manager's current preset into the slider positions. The music
 * and sound sliders push their volume to the sound manager as they move. Save calls WriteSettings,
 * which reads the slider positions back, applies the graphics level and grass density, stores
 * everything in the preset and calls SendSettings.
 */
using UnityEngine;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.GameSettings;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.MainMenuUi.MainMenuOthers;


namespace Assets.Scripts.UI.MainMenuUi.MainMenuDialogs
{
	public class UiMainMenuOptionsDialogView : UiBaseDialogView
	{
		#region Parameters

		/// <summary>
		/// Category tab buttons; each one shows its own grid and hides the other two.
		/// </summary>
		public UiMenuButton VideoCatButton, AudioCatButton, ControlsCatButton;
		public UIGrid VideoOptGrid, AudioOptGrid, ControlOptGrid;
		public UiMenuButton SaveButton, BackButton;

		//VideoOpt
		private UiMenuSlider _videoQuality, _drawDistance, _grassAmount;
		private UiMenuSlider _waterQuality, _sunShafts;

		//AudioOpt
		private UiMenuSlider _musicVolume, _soundVolume;

		//ControlOpt
		private UiMenuSlider _controlSensivity;

		/// <summary>
		/// Last values read from or written to the sliders; quality, water and sun shafts are whole
		/// levels, the rest are slider fractions.
		/// </summary>
		private int _videoQualityValue, _waterQualityValue, _sunShaftsValue;
		private float _drawDistanceValue, _grassAmountValue;
		private float _musicVolumeValue, _soundVolumeValue;
		private float _controlSensivityValue;
		#endregion


		#region Methods

		protected override void OnInitialize()
		{
			UIEventListener.Get(VideoCatButton.gameObject).onClick = VideoCatButtonClicked;
			UIEventListener.Get(AudioCatButton.gameObject).onClick = AudioCatButtonClicked;
			UIEventListener.Get(ControlsCatButton.gameObject).onClick = ControlsCatButtonClicked;

			UIEventListener.Get(SaveButton.gameObject).onClick = SaveButtonClicked;
			UIEventListener.Get(BackButton.gameObject).onClick = BackButtonClicked;

			_videoQuality = GameResourcesManager.AddChildFromReference(VideoOptGrid.gameObject, "SettingsScrollBar").GetComponent<UiMenuSlider>();
			// Quality levels 0 to names.Length-2 map onto slider steps; with 6 quality names,
			// MaxLevel is 4 and there are 5 steps at 0, 0.25, 0.5, 0.75 and 1.
			_videoQuality.MaxLevel = QualitySettings.names.Length - 2;
			_videoQuality.ScrollBar.numberOfSteps = QualitySettings.names.Length - 1;
			_videoQuality.Title.text = Localization.Get("video_options-quality");
			_videoQuality.LeftButtonTitle.text = Localization.Get("ui-low_fast");
			_videoQuality.RightButtonTitle.text = Localization.Get("ui-high_slow");

			_waterQuality = GameResourcesManager.AddChildFromReference(VideoOptGrid.gameObject, "SettingsScrollBar").GetComponent<UiMenuSlider>();
			// Two steps make this a switch: a slider value of 0 or 1 is stored directly as the
			// integer level, and the label reads "0 / 1" or "1 / 1".
			_waterQuality.MaxLevel = 1;
			_waterQuality.ScrollBar.numberOfSteps = 2;
			_waterQuality.Title.text = Localization.Get("video_options-water_quality");
			_waterQuality.LeftButtonTitle.text = Localization.Get("ui-low_fast");
			_waterQuality.RightButtonTitle.text = Localization.Get("ui-high_slow");

			_sunShafts = GameResourcesManager.AddChildFromReference(VideoOptGrid.gameObject, "SettingsScrollBar").GetComponent<UiMenuSlider>();
			_sunShafts.MaxLevel = 1;
			_sunShafts.ScrollBar.numberOfSteps = 2;
			_sunShafts.Title.text = Localization.Get("video_options-sun_shafts");
			_sunShafts.LeftButtonTitle.text = Localization.Get("ui-off");
			_sunShafts.RightButtonTitle.text = Localization.Get("ui-on");

			// No MaxLevel or step count is set, so the slider is continuous and the label uses the
			// default scale of 100.
			_drawDistance = GameResourcesManager.AddChildFromReference(VideoOptGrid.gameObject, "SettingsScrollBar").GetComponent<UiMenuSlider>();
			_drawDistance.Title.text = Localization.Get("video_options-draw_distance");
			_drawDistance.LeftButtonTitle.text = Localization.Get("ui-min");
			_drawDistance.RightButtonTitle.text = Localization.Get("ui-max");

			_grassAmount = GameResourcesManager.AddChildFromReference(VideoOptGrid.gameObject, "SettingsScrollBar").GetComponent<UiMenuSlider>();
			_grassAmount.Title.text = Localization.Get("video_options-grass_amount");
			_grassAmount.LeftButtonTitle.text = Localization.Get("ui-min");
			_grassAmount.RightButtonTitle.text = Localization.Get("ui-max");

			_musicVolume = GameResourcesManager.AddChildFromReference(AudioOptGrid.gameObject, "SettingsScrollBar").GetComponent<UiMenuSlider>();
			_musicVolume.Title.text = Localization.Get("audio_options-music_volume");
			_musicVolume.LeftButtonTitle.text = Localization.Get("ui-min");
			_musicVolume.RightButtonTitle.text = Localization.Get("ui-max");
			// The volume changes as soon as the slider moves, without waiting for Save.
			_musicVolume.OnSliderValueChange += (musVolume) => GameManager.SoundManager.SetCommonMusicVolume(musVolume);

			_soundVolume = GameResourcesManager.AddChildFromReference(AudioOptGrid.gameObject, "SettingsScrollBar").GetComponent<UiMenuSlider>();
			_soundVolume.Title.text = Localization.Get("audio_options-sound_volume");
			_soundVolume.LeftButtonTitle.text = Localization.Get("ui-min");
			_soundVolume.RightButtonTitle.text = Localization.Get("ui-max");
			_soundVolume.OnSliderValueChange += (soundVolume) => GameManager.SoundManager.SetCommonFxVolume(soundVolume);

			_controlSensivity = GameResourcesManager.AddChildFromReference(ControlOptGrid.gameObject, "SettingsScrollBar").GetComponent<UiMenuSlider>();
			_controlSensivity.Title.text = Localization.Get("control_options-control_sensivity");
			_controlSensivity.LeftButtonTitle.text = Localization.Get("ui-min");
			_controlSensivity.RightButtonTitle.text = Localization.Get("ui-max");

			// Makes each grid lay out the sliders that were just added to it.
			VideoOptGrid.repositionNow = true;
			AudioOptGrid.repositionNow = true;
			ControlOptGrid.repositionNow = true;

			// Opens on the video tab; the GameObject argument is not used by the handler.
			VideoCatButtonClicked(null);

			// Must run after all sliders exist, because it writes into their scroll bars.
			InitSettings();
		}



		private void InitSettings()
		{
			SettingsManager settings = GameManager.DataManager.SettingsManager;

			_videoQualityValue			= settings.CurrentPreset.GraphicsQuality;
			// Turns the stored level into a slider fraction; level 2 with 6 quality names gives 2
			// / 4 = 0.5.
			_videoQuality.ScrollBar.value= (float)_videoQualityValue / (float)(QualitySettings.names.Length-2);

			_waterQualityValue			= settings.CurrentPreset.WaterQuality;
			_waterQuality.ScrollBar.value	= _waterQualityValue;

			_sunShaftsValue				= settings.CurrentPreset.SunShafts;
			_sunShafts.ScrollBar.value		= _sunShaftsValue;

			_drawDistanceValue			= settings.CurrentPreset.DrawDistance;
			_drawDistance.ScrollBar.value	= _drawDistanceValue;

			_grassAmountValue			= settings.CurrentPreset.GrassAmount;
			_grassAmount.ScrollBar.value	= _grassAmountValue;

			_musicVolumeValue			= settings.CurrentPreset.MusicVolume;
			_musicVolume.ScrollBar.value	= _musicVolumeValue;

			_soundVolumeValue			= settings.CurrentPreset.SoundVolume;
			_soundVolume.ScrollBar.value	= _soundVolumeValue;

			// The preset keeps sensitivity on a 0 to 4 scale and the slider uses 0 to 1, so 2.0
			// becomes 0.5; WriteSettings multiplies by 4 again.
			_controlSensivityValue			= settings.CurrentPreset.ControlSensivity / 4.0f;//max = 4.0f
			_controlSensivity.ScrollBar.value	= _controlSensivityValue / 1;//= 1 value for slider


			// Reads the level back from the slider and applies it at once, with Unity's default of
			// also applying expensive changes.
			var value = _videoQuality.ScrollBar.value;
			_videoQualityValue = (int)(value * (QualitySettings.names.Length-2));
			QualitySettings.SetQualityLevel(_videoQualityValue);
		}

		/// <summary>
		/// Slider fractions go into the preset as they are, except quality (fraction times
		/// names.Length-2, truncated), water and sun shafts (truncated to 0 or 1) and sensitivity
		/// (times 4).
		/// </summary>
		private void WriteSettings()
		{
			//write GraphicsQuality
			var value = _videoQuality.ScrollBar.value;
			_videoQualityValue = (int)(value * (QualitySettings.names.Length-2));
			// Passing false tells Unity to skip the expensive quality changes when switching
			// levels.
			QualitySettings.SetQualityLevel(_videoQualityValue, false);
			//write GrassAmount
			if (Terrain.activeTerrain != null)
				Terrain.activeTerrain.detailObjectDensity = _grassAmount.ScrollBar.value;
			// The cast truncates, so only a slider value of exactly 1 turns the option on.
			_waterQualityValue = (int)_waterQuality.ScrollBar.value;
			_sunShaftsValue = (int)_sunShafts.ScrollBar.value;

			//save
			SettingsManager settings	= GameManager.DataManager.SettingsManager;

			settings.CurrentPreset.GraphicsQuality		= _videoQualityValue;
			settings.CurrentPreset.WaterQuality		= _waterQualityValue;
			settings.CurrentPreset.SunShafts		= _sunShaftsValue;

			settings.CurrentPreset.DrawDistance		= _drawDistance.ScrollBar.value;
			settings.CurrentPreset.GrassAmount			= _grassAmount.ScrollBar.value;

			settings.CurrentPreset.MusicVolume			= _musicVolume.ScrollBar.value;
			settings.CurrentPreset.SoundVolume			= _soundVolume.ScrollBar.value;

			settings.CurrentPreset.ControlSensivity	= _controlSensivity.ScrollBar.value * 4.0f;

			// Runs only after every preset field has been updated.
			settings.SendSettings();
		}

		#endregion

		#region UI event handlers

		private void VideoCatButtonClicked(GameObject go)
		{
			VideoOptGrid.gameObject.SetActive(true);
			AudioOptGrid.gameObject.SetActive(false);
			ControlOptGrid.gameObject.SetActive(false);
			SelectButton(VideoCatButton);
		}

		private void AudioCatButtonClicked(GameObject go)
		{
			VideoOptGrid.gameObject.SetActive(false);
			AudioOptGrid.gameObject.SetActive(true);
			ControlOptGrid.gameObject.SetActive(false);
			SelectButton(AudioCatButton);
		}

		private void ControlsCatButtonClicked(GameObject go)
		{
			VideoOptGrid.gameObject.SetActive(false);
			AudioOptGrid.gameObject.SetActive(false);
			ControlOptGrid.gameObject.SetActive(true);
			SelectButton(ControlsCatButton);
		}

		private void SaveButtonClicked(GameObject go)
		{
			WriteSettings();
		}

		private void BackButtonClicked(GameObject go)
		{
			// UiMainMenuScreenView matches this mode string and shows the menu buttons panel
			// again.
			GameManager.DisplayManager.SetScreenViewMode("ShowMainMenuButtons");
			Close();
		}

		/// <summary>
		/// Greys all three tab labels and then colours the chosen one green, so only one tab ever
		/// looks selected.
		/// </summary>
		private void SelectButton(UiMenuButton button)
		{
			VideoCatButton.Label.color = Color.grey;
			AudioCatButton.Label.color = Color.grey;
			ControlsCatButton.Label.color = Color.grey;
			button.Label.color = Color.green;
		}
		#endregion
	}
}
