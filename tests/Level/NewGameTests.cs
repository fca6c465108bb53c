/*
 * Tests that drive the game from boot into a new game on FarmIsland, back to the main menu, and
 * into a new game with a test configuration. Each test gets its GameManager from Support.Level,
 * starts or leaves a level, and waits with RunUntil for a GameState before reading the scene, the
 * player and the level managers. The checks cover the starting kit, the respawn position, the HUD
 * mode, the main camera, the start day, and where the level systems are placed.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Tests.Support;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Level {
    /// <summary>A new game, the level systems, back to the menu, the test kit.</summary>
    public class NewGameTests : EngineTest {
        [Fact]
        public void NewGameFromMenuReachesFarmIslandWithKitAndHud() {
            var errors = new List<string>();
            // Collects the message text of every Error or Exception log raised during boot and the
            // intro, so the final assertion can require that none occurred.
            Application.logMessageReceived += (c, s, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(c); };
            GameManager game = Support.Level.Boot();
            game.DataManager.SaveLoadManager.StartIntro();
            // Asserting RunUntil's result makes the test fail here if LevelInitialized is not
            // reached, instead of failing later on missing objects.
            Assert.True(RunUntil(() => game.CurrentGameState == GameState.LevelInitialized));
            EngineLoop.RunFrames(2);

            Assert.Equal("FarmIsland", SceneManager.GetActiveScene().name);
            Vector3 start = GameObject.Find("RespawnPosition").transform.position, at = Support.Level.Player.transform.position;
            // Only x and z are compared, so a height different from the respawn marker's does not
            // fail the test.
            Assert.Equal(new Vector2(start.x, start.z), new Vector2(at.x, at.z));
            var inventory = Support.Level.Player.InventoryController.PlayerInventory;
            // The new-game kit is one knife, three antidotes, five water bottles and four cans of
            // fish.
            Assert.Equal(1, inventory.GetAmountResourceByName("knife"));
            Assert.Equal(3, inventory.GetAmountResourceByName("antidote"));
            Assert.Equal(5, inventory.GetAmountResourceByName("water_bottle"));
            Assert.Equal(4, inventory.GetAmountResourceByName("canned_food_fish"));
            Assert.Equal("HUD_Simple", Support.Level.Hud.ScreenMode);
            // Assert.Same requires the display manager's main camera to be the very instance the
            // player's camera controller holds.
            Assert.Same(Support.Level.Player.PlayerCameraFxController.PlayerCamera, game.DisplayManager.CurrentMainCamera);
            Assert.Equal(game.DataManager.CommonParameters.StartGameDay,
                game.LevelManager.WorldController.GameTimeController.GetCurrentGameDay());
            // The new game is written into the world model at once, under the island's name.
            Assert.True(game.DataManager.SaveLoadManager.GameWorldSaveModel.AllScenesSaveModel.ScenesData.ContainsKey("FarmIsland"));
            Assert.Empty(errors);
        }

        [Fact]
        public void LevelSystemsAreBuiltOnTheCarrierAndSceneTerrainTakesThePreset() {
            GameManager game = Support.Level.StartNewGame();
            // Transform.Find here searches only the direct children of the LevelManager for
            // ScriptsCarrier.
            var carrier = game.LevelManager.transform.Find("ScriptsCarrier");
            Assert.NotNull(carrier);
            // WorldController and FarmingManager sit on the carrier object itself, while
            // GroundPlacedItemsManager and GameSpaceManager sit on its direct children.
            Assert.Same(carrier.gameObject, game.LevelManager.WorldController.gameObject);
            Assert.Same(carrier.gameObject, game.LevelManager.FarmingManager.gameObject);
            Assert.Same(carrier, game.LevelManager.GroundPlacedItemsManager.transform.parent);
            Assert.Same(carrier, game.LevelManager.GameSpaceManager.transform.parent);
            // The active terrain's grass density must equal the GrassAmount of the current
            // settings preset.
            Assert.Equal(game.DataManager.SettingsManager.CurrentPreset.GrassAmount, Terrain.activeTerrain.detailObjectDensity);
        }

        [Fact]
        public void BackToMainMenuClearsTheLevel() {
            GameManager game = Support.Level.StartNewGame();
            var player = Support.Level.Player;
            game.LoadMainMenu();
            Assert.True(RunUntil(() => game.CurrentGameState == GameState.MainMenu));
            EngineLoop.RunFrames(1);
            Assert.Equal("MainMenuSceneNew", SceneManager.GetActiveScene().name);
            Assert.Null(game.LevelManager.FarmingManager);
            Assert.Null(game.LevelManager.transform.Find("ScriptsCarrier"));
            // The check uses Unity's == overload, which treats a destroyed object as null;
            // Assert.Null would only accept a true null reference.
            Assert.True(player == null);
            // From the menu, nothing happens on a second call.
            game.LoadMainMenu();
            // After two more frames the active scene must still be MainMenuSceneNew.
            EngineLoop.RunFrames(2);
            Assert.Equal("MainMenuSceneNew", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TestKitAddsConfiguredItemsOnlyWhenEnabled() {
            GameManager game = Support.Level.StartNewGame();
            // Without a test configuration the new game starts with no wood.
            Assert.Equal(0, Support.Level.Player.InventoryController.PlayerInventory.GetAmountResourceByName("wood"));

            game.LoadMainMenu();
            // This wait's result is not asserted; the StartNewGame below still expects the menu
            // state.
            RunUntil(() => game.CurrentGameState == GameState.MainMenu);
            // The configuration JSON enables the test kit with 20 wood and 15 stone, and
            // Initialize is called after the reference is replaced and before the new game starts.
            game.ReferencesManager.References["TestConfiguration"] =
                "{\"enable_test_configuration\": true, \"items_to_add\": {\"wood\": 20, \"stone\": 15}}";
            game.DataManager.GameTestingDataManager.Initialize(game);
            game.DataManager.SaveLoadManager.StartNewGame();
            Assert.True(RunUntil(() => game.CurrentGameState == GameState.LevelInitialized));
            var inventory = Support.Level.Player.InventoryController.PlayerInventory;
            Assert.Equal(20, inventory.GetAmountResourceByName("wood"));
            Assert.Equal(15, inventory.GetAmountResourceByName("stone"));
        }
    }
}
