/*
 * These tests cover ground-placed world objects: the campfire, the well, the inventory box, the
 * airdrop crate, and a box restored from a save. StartLevel registers the building prefabs and the
 * campfire and box panels, then starts a new game. Place creates an object from a ground-placed
 * item and finds its component by scanning the manager's placed items. The tests open panels
 * through Use, click their buttons through UICamera, run frames, and check inventories, money,
 * stats, hit points and the world pool.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.MultiplayerWorld;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.UI.GameUi.GameInventory;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Building {
    public class WorldObjectTests : EngineTest {
        GameManager StartLevel() {
            BuildingPrefabs.Register();
            Support.Level.RegisterUi<CampfirePanel>("CampfirePanel");
            Support.Level.RegisterUi<InventorySlotsPanel>("InventoryBoxPanel");
            return Support.Level.StartNewGame();
        }

        /// <summary>
        /// The rotation (0, 90, 0) is what the campfire test reads back as a yaw of 90 degrees. If
        /// several placed objects carry T, the last one seen while scanning is returned; if none
        /// does, null is returned.
        /// </summary>
        static T Place<T>(GameManager game, string itemName, Vector3 position) where T : Component {
            game.LevelManager.WorldObjectsCreator.CreateGroundPlacementObject((ItemGroundPlaced)BuildingPrefabs.Item(itemName), position, new Vector3(0, 90, 0));
            T placed = null;
            foreach (var go in game.LevelManager.GroundPlacedItemsManager.PlacedItems.Keys)
                if (go.GetComponent<T>() != null) placed = go.GetComponent<T>();
            return placed;
        }

        /// <summary>A placed campfire, opened, started from its panel, its cooking skipped with exactly the skip price.</summary>
        [Fact]
        public void CampfireStartedFromItsPanelCooksAndSkipsForExactlyThePrice() {
            var game = StartLevel();
            var fire = Place<CampFireInteractive>(game, "campfire", new Vector3(95, 10, 95));
            // Placing the campfire must register it in the interactive-object pool.
            Assert.True(WorldObjectsPool.InteractiveObjectsPool.ContainsValue(fire));
            Assert.Equal(90f, fire.transform.rotation.eulerAngles.y, 2);
            // Two wood and one raw meat go in. Starting the fire is expected to use one wood,
            // which leaves one, and to put the meat into processing.
            fire.FuelInventory.Add(FactoryManager.ItemHolderFactory.GetItem("wood", 2));
            fire.SourceInventory.Add(FactoryManager.ItemHolderFactory.GetItem("raw_meat", 1));

            fire.Use();
            var panel = Object.FindObjectOfType<CampfirePanel>();
            UICamera.Click(panel.StartConvertButton);
            EngineLoop.RunFrames(3);

            var status = fire.GetWorkStatus();
            Assert.True(status.OnProgress);
            Assert.Equal("raw_meat", status.ItemProcessing.Names[0]);
            Assert.Equal(1, fire.FuelInventory.GetAmountResourceByName("wood"));
            // The skip price is 10, so writing exactly 10 money and skipping should leave the
            // balance at 0 and finish the cooked meat.
            Assert.Equal(10, status.SkipPrice);

            game.GameMoney.WriteMoney(10, 0);
            UICamera.Click(panel.ConvertStatusWidget.SkipButton);

            Assert.Equal(1, fire.DestinationInventory.GetAmountResourceByName("cooked_meat"));
            Assert.Equal(0, game.GameMoney.GetMoneyAmount());
        }

        /// <summary>A well started while empty stays stopped, so Start works again once a bottle is put in.</summary>
        [Fact]
        public void WellStartedEmptyStaysStoppedAndStartsOnceABottleIsIn() {
            Support.Level.RegisterUi<WellPanel>("WellPanel");
            // The well prefab is built and registered before StartLevel. It is inactive, like the
            // other prefabs, so its components do not run until a copy is activated.
            var wellPrefab = new GameObject("well");
            wellPrefab.SetActive(false);
            wellPrefab.AddComponent<Rigidbody>();
            wellPrefab.AddComponent<WellInteractive>().StrengthPoints = 100;
            Support.Level.Register("well", wellPrefab);
            var game = StartLevel();
            var well = Place<WellInteractive>(game, "well", new Vector3(95, 10, 95));

            well.Use();
            var panel = Object.FindObjectOfType<WellPanel>();
            UICamera.Click(panel.StartConvertButton);
            // Starting the well with an empty source inventory leaves it stopped; the second
            // click, after a bottle is added, starts it.
            Assert.False(well.GetWorkStatus().OnProgress);

            well.SourceInventory.Add(FactoryManager.ItemHolderFactory.GetItem("empty_bottle", 1));
            UICamera.Click(panel.StartConvertButton);
            Assert.True(well.GetWorkStatus().OnProgress);
            Assert.Equal("empty_bottle", well.GetWorkStatus().ItemProcessing.Names[0]);
        }

        /// <summary>A placed box opens its inventory panel; only the first opening gives Luck.</summary>
        [Fact]
        public void BoxOpensItsPanelAndGivesLuckOnlyOnFirstOpening() {
            var game = StartLevel();
            var box = Place<InventoryBox>(game, "wooden_box", new Vector3(95, 10, 95));
            // The luck reward is set on the placed box, and then one frame runs before the box is
            // used.
            box.OpeningLuckPointsReward = 0.5f;
            EngineLoop.RunFrames(1);
            box.GetInventory().Add(FactoryManager.ItemHolderFactory.GetItem("wood", 3));
            var luck = Support.Level.Player.PlayerStatsController.Skills.UpgradableStats["Luck"];
            var before = luck.CurrentValue;

            // The box is opened twice. Luck must rise after the first opening and stay the same
            // after the second.
            box.Use();
            var once = luck.CurrentValue;
            box.Use();

            Assert.True(once > before);
            Assert.Equal(once, luck.CurrentValue);
            // Unity names Instantiate copies with a "(Clone)" suffix, so the panel is matched by
            // the start of its name.
            Assert.Contains(Object.FindObjectsOfType<InventorySlotsPanel>(), p => p.name.StartsWith("InventoryBoxPanel"));
        }

        /// <summary>An airdrop crate is registered, so breaking it removes the crate and nothing else.</summary>
        [Fact]
        public void BrokenAirdropCrateIsRemovedAndOtherObjectsStay() {
            var game = StartLevel();
            var box = Place<InventoryBox>(game, "wooden_box", new Vector3(95, 10, 95));
            // The crate is created 50 units up, away from the box, and must receive a different
            // global id from the box.
            var crateGo = game.LevelManager.WorldObjectsCreator.CreateAirdropObject((ItemGroundPlaced)BuildingPrefabs.Item("airdrop_box"), new Vector3(90, 50, 90), Vector3.zero);
            var crate = crateGo.GetComponent<InventoryBox>();
            EngineLoop.RunFrames(1);
            Assert.NotEqual(box.GlobalId, crate.GlobalId);

            // Ten crowbar hits are used to break the crate; the next frame lets the Destroy take
            // effect.
            for (var i = 0; i < 10; i++) crate.Hit(BuildingPrefabs.Item("crowbar"), 1f);
            EngineLoop.RunFrames(1);

            // The comparisons rely on Unity's overloaded null check: the destroyed crate equals
            // null, while the box must not.
            Assert.True(crateGo == null);
            Assert.True(box != null);
        }

        /// <summary>A box restored from a save with damaged hit points keeps its full maximum.</summary>
        [Fact]
        public void RestoredDamagedBoxKeepsItsFullMaximumHitPoints() {
            var game = StartLevel();
            // A save model for a wooden box with 40 hit points stands in for loaded data.
            game.LevelManager.GroundPlacedItemsManager.PlaceSavedItems(new List<GroundItemSaveModel> {
                new GroundItemSaveModel { BaseItemName = "wooden_box", Hp = 40, Position = new Vector3(95, 10, 95) } }, game);
            EngineLoop.RunFrames(1);
            InventoryBox box = null;
            foreach (var go in game.LevelManager.GroundPlacedItemsManager.PlacedItems.Keys) box = go.GetComponent<InventoryBox>();

            Assert.Equal(40f, box.GetHp());
            // The restored box keeps a maximum of 100, the StrengthPoints of the box prefab, and
            // writes 40 back when it is serialized again.
            Assert.Equal(100f, box.GetMaxHp());
            Assert.Equal(40f, game.LevelManager.GroundPlacedItemsManager.GetItemsToSerialize()[0].Hp);
        }
    }
}
