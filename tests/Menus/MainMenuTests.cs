/*
 * Tests that drive the main menu. Each test boots its own game, with MenuScene.Boot or
 * CoreScene.Build, and taps buttons through UICamera.Click. After a tap it runs frames before
 * checking state, because destroyed views and the server's answers only show up on later frames.
 * The Music helper finds a music source by its sound name, and most tests inspect that source's
 * AudioSource. The first test registers a sceneLoaded handler before building the core scene, so
 * that the background cameras exist when the menu scene loads.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.AudioControllers;
using Assets.Scripts.UI.MainMenuUi;
using Assets.Scripts.UI.MainMenuUi.MainMenuDialogs;
using Tests.Support;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Menus {
    public class MainMenuTests : EngineTest {
        /// <summary>
        /// Returns null when no music source carries the name. The callers use the result directly,
        /// so a missing source fails the test with a NullReferenceException.
        /// </summary>
        static SoundSourceController Music(GameManager game, string name) =>
            game.SoundManager.AudioSources.MusicSources.FirstOrDefault(s => s.SoundName == name);

        [Fact]
        public void MenuSceneShowsMainMenuScreenAndPlaysItsMusic() {
            // The menu scene with three background cameras, all active as the scene holds them.
            MenuScene.RegisterPrefabs();
            var cameras = new List<GameObject>();
            // The name check skips the other scenes loaded during the boot. The cameras are added
            // only when the menu scene itself loads.
            SceneManager.sceneLoaded += (scene, mode) => {
                if (scene.name != "MainMenuSceneNew") return;
                var selector = new GameObject("BackgroundCameras").AddComponent<BackgroundCameraSelector>();
                for (int i = 0; i < 3; i++) cameras.Add(MenuScene.Child(selector.gameObject, "Camera" + i));
                cameras.ForEach(c => c.AddComponent<Camera>());
                selector.Cameras = cameras;
            };
            GameManager game = CoreScene.Build();
            // RunUntil gives up after 15 seconds and returns false, so a boot that never reaches
            // the main menu fails here instead of hanging.
            Assert.True(RunUntil(() => game.CurrentGameState == GameState.MainMenu));
            var menu = MenuScene.Menu(game);
            Assert.NotNull(menu);
            Assert.Same(game.DisplayManager.UIRoot.transform, menu.transform.parent);
            // Exactly one of the three cameras must stay active, and that camera must be the one
            // DisplayManager reports as current.
            var shown = Assert.Single(cameras, c => c.activeSelf);
            Assert.Same(shown.GetComponent<Camera>(), game.DisplayManager.CurrentMainCamera);
            Assert.Equal("Flag_UsEng", menu.MenuButtonsPanel.LanguageWidget.FlagSprite.spriteName);
            var music = Music(game, "main_theme_music");
            Assert.True(music.GetComponent<AudioSource>().isPlaying);
            Assert.True(music.GetComponent<AudioSource>().loop);
        }

        [Fact] // SoundSourceController: a change of volume with no fade time sets the volume
        public void MenuMusicReplayedOrStoppedWithoutFadeTakesItsEndVolumeAtOnce() {
            GameManager game = MenuScene.Boot();
            var music = Music(game, "main_theme_music").GetComponent<AudioSource>();
            // No frames run between the call and the check, so a fade time of 0 must set the
            // volume to 0.4 at once. StopMusic must likewise leave the volume at 0 and stop
            // playback.
            SoundManager.Instance.PlayMusic("main_theme_music", 0f, 0.4f);
            Assert.Equal(0.4f, music.volume);
            SoundManager.Instance.StopMusic("main_theme_music");
            Assert.Equal(0f, music.volume);
            Assert.False(music.isPlaying);
        }

        [Fact] // SoundSourceController: a sound started on a source ends the fade still running there
        public void SoundStartedOnAFadingSourceKeepsPlayingAtItsVolume() {
            GameManager game = MenuScene.Boot();
            var source = Music(game, "main_theme_music");
            var music = source.GetComponent<AudioSource>();
            // A fade is left running before PlaySound starts on the same source. After 60 frames
            // the volume must still be 0.4, so the earlier fade must not go on changing it.
            source.FadeSound(1f, 0f, true);
            source.PlaySound(music.clip, "main_theme_music", 0.4f, true);
            EngineLoop.RunFrames(60);
            Assert.True(music.isPlaying);
            Assert.Equal(0.4f, music.volume);
        }

        [Fact]
        public void NewGameAsksFirstAndStartsFarmIslandOnlyOnYes() {
            GameManager game = MenuScene.Boot();
            var buttons = MenuScene.Menu(game).MenuButtonsPanel;

            // The first tap only opens the confirmation. After Back, SelectedScene must still be
            // null, which shows nothing was started.
            UICamera.Click(buttons.NewGameButton);
            var confirm = MenuScene.Dialog<UiConfirmDialogView>(game);
            Assert.Equal("ui-confirm_delete_progress", confirm.WarningText.text);
            UICamera.Click(confirm.BackButton);
            Assert.Null(MenuScene.Dialog<UiConfirmDialogView>(game));
            Assert.Null(game.LevelManager.SelectedScene);

            UICamera.Click(buttons.NewGameButton);
            UICamera.Click(MenuScene.Dialog<UiConfirmDialogView>(game).YesButton);
            Assert.Equal("FarmIsland", game.LevelManager.SelectedScene);
            Assert.True(game.DisplayManager.LoaderScreen.IsEnabled);
            Assert.Equal(game.GameServerApi.User.UserName, game.DisplayManager.LoaderScreen.PlayerIdText.text);
            // The panel is destroyed a frame later. A destroyed Unity object compares equal to
            // null, so the check uses == null rather than Assert.Null.
            EngineLoop.RunFrames(1);
            Assert.True(buttons == null);   // the buttons panel closes itself
        }

        [Fact] // Continue without a save starts a new game
        public void ContinueWithoutSaveStartsNewGame() {
            GameManager game = MenuScene.Boot();
            UICamera.Click(MenuScene.Menu(game).MenuButtonsPanel.ContinueGameButton);
            Assert.Equal("FarmIsland", game.LevelManager.SelectedScene);
        }

        [Fact] // Exit quits; quitting logs the user out on the server
        public void ExitQuitsAndLogsOut() {
            // The user must be logged in before Exit, so that the logout can be observed. RunUntil
            // waits for the server's answer.
            GameManager game = MenuScene.Boot(login: true);
            UICamera.Click(MenuScene.Menu(game).MenuButtonsPanel.ExitButton);
            Assert.True(RunUntil(() => !game.GameServerApi.User.IsLoggedIn));
        }

        [Fact] // The flag picked is kept through Exit and the next launch
        public void LanguageFlagCyclesThroughNineLanguages() {
            GameManager game = MenuScene.Boot(login: true);
            var seen = new List<string>();
            // The widget is looked up again on each call because the menu after the relaunch is a
            // new object. The sprite name is recorded after every tap.
            void Tap(int times) {
                var selector = MenuScene.Menu(game).MenuButtonsPanel.LanguageWidget;
                for (int i = 0; i < times; i++) {
                    UICamera.Click(selector.gameObject);
                    seen.Add(selector.FlagSprite.spriteName);
                }
            }
            Tap(5);
            UICamera.Click(MenuScene.Menu(game).MenuButtonsPanel.ExitButton);
            Assert.True(RunUntil(() => !game.GameServerApi.User.IsLoggedIn));
            // The game is relaunched between the two boots, so the chosen language must come back
            // from stored settings.
            Support.Level.Relaunch();
            game = MenuScene.Boot(login: true);
            // Five taps from Flag_UsEng go Russia, Italy, Germany, France, Spain, which leaves the
            // language on Spanish. Four more taps go Portugal, Turkey, Poland and back to
            // Flag_UsEng, nine flags in all.
            Assert.Equal("Spanish", Localization.language);
            Tap(4);
            Assert.Equal(new[] { "Flag_Russia", "Flag_Italy", "Flag_Germany", "Flag_France", "Flag_Spain", "Flag_Portugal", "Flag_Turkey", "Flag_Poland", "Flag_UsEng" }, seen);
            Assert.Equal("English", Localization.language);
            Assert.Equal("English", game.DataManager.SettingsManager.CurrentPreset.CurrentLanguage);
        }

        [Fact] // A dialog opens under the screen's dialogs root and is counted until its Back closes it
        public void WarningDialogShowsKeysOrReadyTextAndIsCountedUntilClosed() {
            GameManager game = MenuScene.Boot();
            var screen = game.DisplayManager.GetCurrentScreenView();
            // The "text" value is expected on the label exactly as passed, key form included. The
            // "localizedTitle" value is shown verbatim.
            var warning = (UiWarningDialogView)game.DisplayManager.ShowDialogView("WarningDialog",
                new Dictionary<string, object> { { "text", "ui-ads_not_available" }, { "localizedTitle", "Ready title" } });
            Assert.Same(screen.DialogsRoot.transform, warning.transform.parent);
            Assert.Equal("ui-ads_not_available", warning.WarningText.text);
            Assert.Equal("Ready title", warning.TitleLabel.text);
            Assert.Contains(warning, screen.OpenedDialogViews);
            bool closed = false;
            warning.OnWindowClosedAction = () => closed = true;

            UICamera.Click(warning.BackButton);
            // One frame lets the closed dialog be destroyed. The close callback must have run, and
            // the screen's count of open dialogs must be empty again.
            EngineLoop.RunFrames(1);
            Assert.True(closed);
            Assert.Empty(screen.OpenedDialogViews);
            Assert.True(warning == null);
        }

        [Fact] // Yes runs the callback, then closes
        public void ConfirmDialogRunsCallbackOnYes() {
            GameManager game = MenuScene.Boot();
            var confirm = (UiConfirmDialogView)game.DisplayManager.ShowDialogView("ConfirmDialog",
                new Dictionary<string, object> { { "text", "ui-overwrite_saved_game" }, { "title", "ui-warning" } });
            Assert.Equal("ui-warning", confirm.TitleLabel.text);
            int confirmed = 0;
            confirm.OnConfirm += () => confirmed++;
            UICamera.Click(confirm.YesButton);
            // Yes runs the callback exactly once. The dialog also leaves the open-dialog list
            // without any frame being run.
            Assert.Equal(1, confirmed);
            Assert.Empty(game.DisplayManager.GetCurrentScreenView().OpenedDialogViews);
        }

        [Fact] // One screen at a time
        public void ShowingAScreenClosesTheOpenOne() {
            GameManager game = MenuScene.Boot();
            var first = game.DisplayManager.GetCurrentScreenView();
            var second = game.DisplayManager.ShowScreenView("MainMenuScreen");
            // The first screen is destroyed a frame later. The screen just shown becomes the
            // current one even though it has the same name.
            EngineLoop.RunFrames(1);
            Assert.True(first == null);
            Assert.Same(second, game.DisplayManager.GetCurrentScreenView());
        }
    }
}
