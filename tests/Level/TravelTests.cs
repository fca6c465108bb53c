/*
 * Tests the boat's world map and travel between islands. OpenWorldMapFromBoat registers the map
 * panel, spreads its island markers apart, uses a new boat and returns the opened map dialog from
 * the HUD. One test clicks HarborIsland and checks the scene change, the carried inventory, the
 * single FarmingManager and the saved scene entries. The other test clicks the current island and
 * checks that the game saves while the map stays open.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World.Boats;
using Assets.Scripts.Controllers.World.Farming;
using Assets.Scripts.UI.GameUi.GameDialogs;
using Tests.Support;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Level {
    /// <summary>The boat's world map, and travel between islands.</summary>
    public class TravelTests : EngineTest {
        static WorldMapDialogView OpenWorldMapFromBoat() {
            var map = Support.Level.RegisterUi<WorldMapDialogView>("WorldMapPanel");
            // The three island markers get distinct local positions, so the player marker's
            // position can match the main island and no other.
            map.MainIsland.transform.localPosition = new Vector3(-100f, 0f, 0f);
            map.HarborIsland.transform.localPosition = new Vector3(100f, 50f, 0f);
            map.LootIsland.transform.localPosition = new Vector3(0f, -80f, 0f);
            var boat = new GameObject("Boat").AddComponent<BoatController>();
            EngineLoop.RunFrames(1);
            // Use must return true, and the map dialog is then taken from the HUD's opened
            // dialogs.
            Assert.True(boat.Use());
            return (WorldMapDialogView)Support.Level.Hud.OpenedDialogViews.Find(v => v is WorldMapDialogView);
        }

        [Fact]
        public void BoatMapTravelsToHarborIslandWithThePlayerAndKeepsEachIslandUnderItsName() {
            GameManager game = Support.Level.StartNewGame();
            Support.Level.Player.InventoryController.PlayerInventory.AddItem("wood", 3);
            var map = OpenWorldMapFromBoat();
            // The marker stands on the island the player is on.
            Assert.Equal(map.MainIsland.transform.localPosition, map.PlayerPositionMarker.transform.localPosition);

            UICamera.Click(map.HarborIsland);
            // Waits for HarborIsland to become the active scene, then runs two frames before the
            // level checks.
            Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "HarborIsland"));
            EngineLoop.RunFrames(2);

            Assert.Equal("HarborIsland", game.LevelManager.SelectedScene);
            Assert.Equal(GameState.LevelInitialized, game.CurrentGameState);
            var player = Support.Level.Player;
            // Uses Unity's == so a destroyed player counts as missing, and the new player must
            // report Initialized.
            Assert.True(player != null && player.Initialized);
            // The 3 wood added on FarmIsland must still be in the inventory after the travel.
            Assert.Equal(3, player.InventoryController.PlayerInventory.GetAmountResourceByName("wood"));
            Assert.NotNull(Support.Level.Hud);
            // The island left takes its level systems with it.
            Assert.Single(game.LevelManager.GetComponentsInChildren<FarmingManager>());
            // The island left is kept under its own name; the destination had no save to overwrite.
            var scenes = game.DataManager.SaveLoadManager.GameWorldSaveModel.AllScenesSaveModel.ScenesData;
            // The FarmIsland entry keeps its own name as SceneName.
            Assert.Equal("FarmIsland", scenes["FarmIsland"].SceneName);
            Assert.False(scenes.ContainsKey("HarborIsland"));
        }

        [Fact]
        public void ClickOnTheCurrentIslandSavesAndStays() {
            GameManager game = Support.Level.StartNewGame();
            var map = OpenWorldMapFromBoat();
            // SaveData is emptied first, so non-empty data after the click shows that clicking the
            // current island saved the game.
            game.GameServerApi.User.SaveData = "";
            UICamera.Click(map.MainIsland);
            EngineLoop.RunFrames(2);
            Assert.Equal("FarmIsland", SceneManager.GetActiveScene().name);
            // The map dialog stays among the HUD's opened dialogs, and the scene stays FarmIsland.
            Assert.Contains(map, Support.Level.Hud.OpenedDialogViews);
            Assert.False(string.IsNullOrEmpty(game.GameServerApi.User.SaveData));
        }
    }
}
