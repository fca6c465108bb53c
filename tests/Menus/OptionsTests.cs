/*
 * Tests the main menu options dialog end to end. The menu's options button opens the dialog, and a
 * slider change reaches the audio mixer at once. Save writes the preset and sends it to the local
 * server. The test then fetches the user's row from that server over HTTP and searches it for the
 * saved value.
 */
using System.Net.Http;
using System.Text.RegularExpressions;
using Assets.Scripts.Controllers;
using Assets.Scripts.UI.MainMenuUi.MainMenuDialogs;
using Assets.Scripts.UI.MainMenuUi.MainMenuOthers;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Menus {
    public class OptionsTests : EngineTest {
        /// <summary>
        /// A setting row is found by its child order within the grid.
        /// </summary>
        static UiMenuSlider Slider(UIGrid grid, int index) => grid.transform.GetChild(index).GetComponent<UiMenuSlider>();

        [Fact]
        public void OptionsDialogAppliesVolumeLiveAndSaveSendsTheSettings() {
            GameManager game = MenuScene.Boot(login: true);
            var buttons = MenuScene.Menu(game).MenuButtonsPanel;
            UICamera.Click(buttons.OptionsButton);
            var options = MenuScene.Dialog<UiMainMenuOptionsDialogView>(game);
            Assert.False(buttons.Root.activeSelf);
            EngineLoop.RunFrames(1);
            // Eight rows across the three grids, counted after one frame has run.
            Assert.Equal(8, options.VideoOptGrid.transform.childCount + options.AudioOptGrid.transform.childCount + options.ControlOptGrid.transform.childCount);
            Assert.True(options.VideoOptGrid.gameObject.activeSelf);
            Assert.False(options.AudioOptGrid.gameObject.activeSelf);

            UICamera.Click(options.AudioCatButton.gameObject);
            Assert.True(options.AudioOptGrid.gameObject.activeSelf);
            EngineLoop.RunFrames(1);
            Slider(options.AudioOptGrid, 0).ScrollBar.value = 0.25f;   // music, applied while dragging
            game.SoundManager.AudioSources.Mixer.GetFloat("MusicVolume", out float db);
            // A music slider value of 0.25 must read back as -15 dB on the mixer's MusicVolume
            // parameter.
            Assert.Equal(-15f, db);
            Slider(options.ControlOptGrid, 0).ScrollBar.value = 0.75f;
            UICamera.Click(options.SaveButton.gameObject);
            var preset = game.DataManager.SettingsManager.CurrentPreset;
            Assert.Equal(0.25f, preset.MusicVolume);
            // A control slider value of 0.75 is saved as a sensitivity of 3.
            Assert.Equal(3f, preset.ControlSensivity);

            string id = game.GameServerApi.User.Id, token = game.GameServerApi.User.SessionToken;
            string row = "";
            // Polls the server until the saved volume appears. The pattern allows quotes and
            // backslashes between key and value, as in escaped JSON nested in the row. The last
            // response read becomes the failure message.
            Assert.True(RunUntil(() => Regex.IsMatch(row = ServerSettings(id, token), @"MusicVolume[\\""]*:0\.25")), row);

            UICamera.Click(options.BackButton.gameObject);
            Assert.True(buttons.Root.activeSelf);
            Assert.Empty(game.DisplayManager.GetCurrentScreenView().OpenedDialogViews);
        }

        /// <summary>The user's row on the local server, as the server holds it.</summary>
        static string ServerSettings(string id, string token) {
            // Send and Result block the test thread until the reply is in. The URI is read from
            // GAME_SERVER_URI with "users/" appended directly, so the variable has to end with a
            // slash.
            using var http = new HttpClient();
            var request = new HttpRequestMessage(HttpMethod.Get, System.Environment.GetEnvironmentVariable("GAME_SERVER_URI") + "users/" + id);
            request.Headers.Add("X-Parse-Application-Id", "YOUR_PARSE_APPLICATION_ID");
            request.Headers.Add("X-Parse-Session-Token", token);
            return http.Send(request).Content.ReadAsStringAsync().Result;
        }
    }
}
