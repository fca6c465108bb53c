/*
 * Tests the loader screen during boot and the intro's CameraFadeControl, advancing time frame by
 * frame through EngineLoop. The first test builds the core scene without running it, so the loader
 * can be checked from its first frame through to its fade-out. The second test boots to the main
 * menu and builds the intro object by hand. It then calls the animation-event methods in their
 * order and checks the quad's alpha, the atmosphere sounds, the full-screen text and the scene
 * chosen for the new game.
 */
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.UI.UiHelpScripts;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Menus {
    public class LoaderAndIntroTests : EngineTest {
        [Fact]
        public void LoaderCoversBootShowsPlayerIdThenFadesOutAfterTheMenuLoads() {
            // Build rather than Boot: Boot would already have finished the load that the loader
            // covers.
            GameManager game = MenuScene.Build();
            EngineLoop.RunFrames(1);
            var loader = game.DisplayManager.LoaderScreen;
            Assert.True(loader.IsEnabled);
            Assert.True(loader.LoaderBackground.gameObject.activeSelf);

            Assert.True(RunUntil(() => game.CurrentGameState == GameState.MainMenu));
            Assert.Equal(game.GameServerApi.User.UserName, loader.PlayerIdText.text);
            Assert.Equal(0.95f, loader.LoadingBar.FillSprite.fillAmount);
            Assert.False(loader.LoaderContent.activeSelf);      // hidden as soon as the scene is in
            Assert.True(loader.LoaderBackgroundCollider.enabled); // still blocking input while it fades

            EngineLoop.RunFrames(100);                        // 1 s wait + 2 s fade at 30 frames a second
            Assert.False(loader.IsEnabled);
            Assert.False(loader.LoaderBackground.gameObject.activeSelf);
            Assert.False(loader.LoaderBackgroundCollider.enabled);
            Assert.Equal(1f, loader.LoaderBackground.color.a);   // ready for the next Show
        }

        [Fact] // The intro's animation events, in the order the animation calls them
        public void IntroFadesInWithEngineSoundThenCrashesFadesOutAndStartsTheGame() {
            GameManager game = MenuScene.Boot();
            var intro = new GameObject("Intro");
            // The object stays inactive while its references are assigned. Unity defers the
            // components' Awake until activation, so the fields are set by then.
            intro.SetActive(false);
            var fade = intro.AddComponent<CameraFadeControl>();
            fade.FadeQuadRenderer = MenuScene.Child(intro, "FadeQuad").AddComponent<MeshRenderer>();
            // Gives the fade quad a material, so its colour alpha can be read through
            // FadeQuadRenderer.material.
            fade.FadeQuadRenderer.sharedMaterial = new Material((Shader)null);
            fade.EngineFire = MenuScene.Child(intro, "EngineFire");
            intro.SetActive(true);
            var atmosphere = game.SoundManager.AudioSources.AtmosphereSources;
            Assert.Equal(1f, fade.FadeQuadRenderer.material.color.a);
            Assert.False(fade.EngineFire.activeSelf);

            fade.StartFadeIn();
            // 110 frames at 30 a second is about 3.7 s. By then the quad must be almost fully
            // transparent and the engine sound at full volume.
            EngineLoop.RunFrames(110);
            Assert.True(fade.FadeQuadRenderer.material.color.a < 0.02f);
            var engine = atmosphere.Single(s => s.SoundName == "airplane_engine_work").GetComponent<AudioSource>();
            Assert.Equal(1f, engine.volume);

            fade.StartEngineFire();
            fade.StartEngineFailureSounds();
            Assert.True(fade.EngineFire.activeSelf);
            Assert.False(engine.isPlaying);
            Assert.Contains(atmosphere, s => s.SoundName == "airplane_crash");

            fade.StartFadeOut();
            Assert.Equal("OCEAN IS HOME", game.DisplayManager.FullScreenText.Text.text);
            // 125 frames is about 4.2 s. By then the quad must be almost opaque again.
            EngineLoop.RunFrames(125);
            Assert.True(fade.FadeQuadRenderer.material.color.a > 0.98f);

            fade.StartNewGame();
            Assert.True(game.DisplayManager.LoaderScreen.IsEnabled);
            Assert.Equal("FarmIsland", game.LevelManager.SelectedScene);
        }
    }
}
