/*
 * Tests that save a game into the user record and load it back, both after a relaunch and from
 * inside a running level. The first test changes inventory, a skill, a learned blueprint, the look
 * yaw, the position and the play stats, then saves. ReadUserSave decodes what was written, and the
 * values are checked again after Support.Level relaunches and boots. LearnBlueprintFromQuickSlot
 * is used both to learn a blueprint and to show that a learned one is not spent again.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.Farming;
using Assets.Scripts.Models;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.Tools.WorkWithFiles;
using Tests.Support;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Level {
    /// <summary>The save into the user record, and the load on the next launch.</summary>
    public class SaveLoadTests : EngineTest {
        const string SaveKey = "<SAVE_ENCRYPTION_KEY>";

        /// <summary>
        /// Reverses the stored form of the save: the record's SaveData is decompressed,
        /// AES-decrypted with SaveKey, and parsed into a SaveModel.
        /// </summary>
        static SaveModel ReadUserSave(GameManager game) =>
            new SaveModel(AES.Decrypt(StringCompression.Decompress(game.GameServerApi.User.SaveData), SaveKey));

        [Fact]
        public void SaveIsReadBackOnTheNextLaunch() {
            GameManager game = Support.Level.StartNewGame();
            var player = Support.Level.Player;
            player.InventoryController.PlayerInventory.AddItem("wood", 7);
            // 11.75 medical points are expected to come back as skill level 1 after the load.
            player.PlayerStatsController.Skills.Medical.AddPoints(11.75f);
            LearnBlueprintFromQuickSlot("blueprint_furnace");
            // The expected yaw after the load is 61.2 degrees on the player's y euler angle,
            // compared to one decimal place.
            player.PlayerMovementController.RotationX = 61.2f;   // as a look drag turns the player
            EngineLoop.RunFrames(10);
            // The position is set after the frames run, and the save stores it: x 5 and z 7 are
            // checked after the load.
            player.transform.localPosition = new Vector3(5f, 2f, 7f);
            player.PlayerStatsController.TotalSecondsPlayed = 5000;
            player.PlayerStatsController.LastAirDropDay = 4;
            game.DataManager.SaveLoadManager.SaveGame();

            // The save marks the user record dirty.
            Assert.True(game.GameServerApi.User.IsDirty);
            var written = ReadUserSave(game);
            Assert.Equal("FarmIsland", written.PlayerSaveModel.CurrentScene);
            Assert.Equal(5000, written.PlayerSaveModel.TotalSecondsPlayed);
            EngineLoop.RunFrames(1); // the user record goes to the local store

            // A fresh GameManager is booted after the relaunch, and its user record must still
            // hold SaveData before LoadGame runs.
            Support.Level.Relaunch();
            game = Support.Level.Boot();
            Assert.False(string.IsNullOrEmpty(game.GameServerApi.User.SaveData));
            game.DataManager.SaveLoadManager.LoadGame();
            Assert.True(RunUntil(() => game.CurrentGameState == GameState.LevelInitialized));

            Assert.Equal("FarmIsland", SceneManager.GetActiveScene().name);
            player = Support.Level.Player;
            var inventory = player.InventoryController.PlayerInventory;
            Assert.Equal(7, inventory.GetAmountResourceByName("wood"));
            Assert.Equal(1, inventory.GetAmountResourceByName("knife"));
            Assert.Equal(new Vector2(5f, 7f), new Vector2(player.transform.position.x, player.transform.position.z));
            // Play time and the last airdrop day come back with the save.
            Assert.Equal(5000, player.PlayerStatsController.TotalSecondsPlayed);
            // With LastAirDropDay set to 4 before the save, both the in-game day count and the
            // airdrop day are expected to read 4 after the load.
            Assert.Equal(4, player.PlayerStatsController.TotalInGameDays);
            Assert.Equal(4, player.PlayerStatsController.LastAirDropDay);
            // The skill keeps its level, the look its yaw, and a learned blueprint is not spent again.
            Assert.Equal(1, player.PlayerStatsController.Skills.Medical.CurrentLevel.LevelId);
            EngineLoop.RunFrames(10);
            Assert.Equal(61.2f, player.transform.eulerAngles.y, 1);
            // The second tap returns a holder that still has its one item, because the blueprint
            // is already learned.
            Assert.Equal(1, LearnBlueprintFromQuickSlot("blueprint_furnace").Amount);
        }

        /// <summary>A blueprint put in the last quick slot and tapped there.</summary>
        static ItemHolder LearnBlueprintFromQuickSlot(string blueprint) {
            // A new holder of one item is placed in quick slot index 4 and then tapped through the
            // HUD quick slot at the same index; the holder is returned so the caller can read its
            // Amount.
            var holder = FactoryManager.ItemHolderFactory.GetItem(blueprint, 1);
            Support.Level.Player.InventoryController.PlayerInventory.QuickSlots.Slots[4].PlacedItem = holder;
            UICamera.Click(Support.Level.Hud.QuickSlotsPanel.QuickSlots[4].gameObject);
            return holder;
        }

        [Fact]
        public void LoadFromInsideALevelGoesBackToTheSaveAndRebuildsTheLevelOnce() {
            GameManager game = Support.Level.StartNewGame();
            Support.Level.Player.InventoryController.PlayerInventory.AddItem("wood", 7);
            game.DataManager.SaveLoadManager.SaveGame();
            // The stone is added after the save, so the load is expected to drop it while keeping
            // the 7 wood.
            Support.Level.Player.InventoryController.PlayerInventory.AddItem("stone", 5);

            var before = Support.Level.Player;
            game.DataManager.SaveLoadManager.LoadGame();
            // Waits until a different, non-destroyed player object exists, which shows the level
            // was rebuilt.
            Assert.True(RunUntil(() => Support.Level.Player != before && Support.Level.Player != null));
            EngineLoop.RunFrames(1);
            var inventory = Support.Level.Player.InventoryController.PlayerInventory;
            Assert.Equal(7, inventory.GetAmountResourceByName("wood"));
            Assert.Equal(0, inventory.GetAmountResourceByName("stone"));
            // Exactly one FarmingManager under the LevelManager shows the reload did not leave a
            // second set of level systems.
            Assert.Single(game.LevelManager.GetComponentsInChildren<FarmingManager>());
        }
    }
}
