using System;
using System.Globalization;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Assets.Scripts.Models.GameSettings
{
    /// <summary>
    /// Holds the user's settings preset (from GameServerApi.User.Settings) and applies it.
    /// Grass density and water quality are applied by LevelManager when a level loads.
    /// </summary>
    public class SettingsManager
    {
        private static readonly string[] Languages =
        {
            "English", "Russian", "Italian", "German", "French", "Spanish", "Portuguese", "Turkish", "Polish"
        };

        private static readonly string[] LanguageCodes = { "en", "ru", "it", "de", "fr", "es", "pt", "tr", "pl" };

        private GameManager _gameManager;

        public GameSettingsPreset CurrentPreset { get; private set; }

        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
            CurrentPreset = new GameSettingsPreset(_gameManager.GameServerApi.User.Settings);
        }

        public void ApplyMainSettings()
        {
            QualitySettings.SetQualityLevel(CurrentPreset.GraphicsQuality);
            _gameManager.SoundManager.SetCommonMusicVolume(CurrentPreset.MusicVolume);
            _gameManager.SoundManager.SetCommonFxVolume(CurrentPreset.SoundVolume);
            Localization.language = CurrentPreset.CurrentLanguage;
        }

        public void ApplyInGameSettings()
        {
            PlayerViewController player = _gameManager.LevelManager.Player;
            player.PlayerMovementController.SensivityMult = CurrentPreset.ControlSensivity;
            // 0..1 maps to 200..800; the default 0.5 gives the camera's own 500.
            player.PlayerCameraFxController.SetMainCameraDrawDistance(Mathf.Lerp(200f, 800f, CurrentPreset.DrawDistance));
            SunShafts sunShafts = player.PlayerCameraFxController.PlayerCamera.GetComponent<SunShafts>();
            if (sunShafts != null)
                sunShafts.enabled = CurrentPreset.SunShafts != 0;
        }

        public void SendSettings()
        {
            JSONObject json = CurrentPreset.GetSerializedJson();
            _gameManager.GameServerApi.User.Settings = json;
            _gameManager.GameServerApi.User.IsDirty = true;
            _gameManager.GameServerApi.SendSettings(json);
        }

        public string GetCurrentLanguage()
        {
            return CurrentPreset.CurrentLanguage;
        }

        /// <summary>
        /// Moves to the next of the nine languages (an unknown one goes to the first) and applies it.
        /// </summary>
        public string SetNextLanguage()
        {
            int index = Array.IndexOf(Languages, CurrentPreset.CurrentLanguage);
            CurrentPreset.CurrentLanguage = Languages[(index + 1) % Languages.Length];
            Localization.language = CurrentPreset.CurrentLanguage;
            SendSettings();
            return CurrentPreset.CurrentLanguage;
        }

        /// <summary>
        /// The system's UI language when it is one of the nine, otherwise English.
        /// </summary>
        public static string GetSystemLanguage()
        {
            int index = Array.IndexOf(LanguageCodes, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            return index >= 0 ? Languages[index] : Languages[0];
        }
    }
}
