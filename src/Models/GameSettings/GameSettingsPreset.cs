/*
 * Holds the player's control, graphics, audio and language settings, built from a JSON preset and
 * written back to JSON under the same field names. Each field is read with a static default as
 * fallback, so a partial preset still yields a full set of values. GetSerializedJson writes every
 * field, so its output can be passed back to the constructor.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.GameSettings
{
    // ReSharper disable InconsistentNaming
    public class GameSettingsPreset
    {
        // ReSharper restore InconsistentNaming
        #region default vals

        private static float _defaultControlSensivity = 0.5f;

        private static float _defaultGrassAmount = 0.3f;

        private static float _defaultSoundVolume = 0.5f;

        private static float _defaultMusicVolume = 0.5f;

        private static float _defaultDrawDistance = 0.5f;

        private static int _defaultGraphicsQuality = 1;

        /// <summary>
        /// Water and sun-shaft defaults are left at the int default of zero.
        /// </summary>
        private static int _defaultWaterQuality;

        private static int _defaultSunShaftsQuality;

        #endregion

        public float ControlSensivity;

        public float GrassAmount;

        public float SoundVolume;

        public float MusicVolume;

        public float DrawDistance;


        public int GraphicsQuality;

        public int WaterQuality;

        public int SunShafts;

        public string CurrentLanguage;

        public GameSettingsPreset(JSONObject presetJson, string language = "")
        {
            ControlSensivity = MyJsonHelper.GetFloatField(presetJson, "ControlSensivity", _defaultControlSensivity);
            GrassAmount = MyJsonHelper.GetFloatField(presetJson, "GrassAmount", _defaultGrassAmount);
            SoundVolume = MyJsonHelper.GetFloatField(presetJson, "SoundVolume", _defaultSoundVolume);
            MusicVolume = MyJsonHelper.GetFloatField(presetJson, "MusicVolume", _defaultMusicVolume);
            DrawDistance = MyJsonHelper.GetFloatField(presetJson, "DrawDistance", _defaultDrawDistance);

            GraphicsQuality = MyJsonHelper.GetIntField(presetJson, "GraphicsQuality", _defaultGraphicsQuality);
            WaterQuality = MyJsonHelper.GetIntField(presetJson, "WaterQuality", _defaultWaterQuality);
            SunShafts = MyJsonHelper.GetIntField(presetJson, "SunShafts", _defaultSunShaftsQuality);

            // A non-empty language argument overrides the preset; otherwise the preset's value is
            // used, with "English" as fallback.
            CurrentLanguage = !string.IsNullOrEmpty(language) ? language : MyJsonHelper.GetStringField(presetJson, "CurrentLanguage", "English");
        }

        /// <summary>
        /// The keys match those read in the constructor, so a preset written here reads back into
        /// the same values.
        /// </summary>
        public JSONObject GetSerializedJson()
        {
            var root = new JSONObject();

            ////gameplay
            root.AddField("ControlSensivity", ControlSensivity);
            ////graphics
            root.AddField("GrassAmount", GrassAmount);
            root.AddField("SoundVolume", SoundVolume);
            root.AddField("MusicVolume", MusicVolume);
            root.AddField("DrawDistance", DrawDistance);

            ////quality
            root.AddField("GraphicsQuality", GraphicsQuality);
            root.AddField("WaterQuality", WaterQuality);
            root.AddField("SunShafts", SunShafts);
            ////localization
            root.AddField("CurrentLanguage", CurrentLanguage);
            return root;
        }
    }
}
