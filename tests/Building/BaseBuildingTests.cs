/*
 * Registers the building prefabs and starts a fresh level. A shelter plan is placed as a player
 * would, through the first quick slot and the attack button. The tests then call `Hit` directly on
 * buildings with hammer or crowbar items, checking inventory amounts, construction progress, hit
 * points and the `WorldItem`s left behind. `Inv` reads the level player's inventory anew on each
 * access, and `game` is set by `StartLevel` for the foundation helpers.
 */
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.BaseBuildings;
using Assets.Scripts.Models;
using Assets.Scripts.Models.MapConstructions;
using Assets.Scripts.Models.MultiplayerWorld;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Building {
    /// <summary>Base building from a plan, and demolishing.</summary>
    public class BaseBuildingTests : EngineTest {
        /// <summary>
        /// Set by `StartLevel` and passed to `PlaceFoundation` in the demolition tests.
        /// </summary>
        GameManager game;

        static Assets.Scripts.Controllers.InventoryData.PlayerInventory Inv => Support.Level.Player.InventoryController.PlayerInventory;

        GameManager StartLevel() {
            // Runs before each `StartNewGame`, since every test starts its level through here.
            BuildingPrefabs.Register();
            return game = Support.Level.StartNewGame();
        }

        /// <summary>The plan in the first quick slot, tapped; the attack button tapped once the no-construction check has run.</summary>
        BaseBuilding PlacePlan() {
            Inv.QuickSlots.Slots[0].PlacedItem = FactoryManager.ItemHolderFactory.GetItem("plan_shelter", 1);
            UICamera.Click(Support.Level.Hud.QuickSlotsPanel.QuickSlots[0].gameObject);
            EngineLoop.RunFrames(35);
            var building = Object.FindObjectOfType<BaseBuilding>();
            // The template root being active shows the plan is in placement preview before the tap
            // confirms it.
            Assert.True(building.TemplateRoot.activeSelf);
            UICamera.Click(Support.Level.Hud.ActionButtons.AttackButton);
            EngineLoop.RunFrames(1);
            return building;
        }

        static void Hammer(BaseBuilding building, int hits) {
            // The target the melee raycast finds in front of the player.
            for (var i = 0; i < hits; i++) building.Hit(BuildingPrefabs.Item("hammer"), 1f);
        }

        [Fact]
        public void PlanPlacesAConstructionSiteThatHammerHitsPayAndFinish() {
            StartLevel();
            Inv.AddItem("wood_plank", 20);
            Inv.AddItem("wood", 10);
            Inv.AddItem("stone", 10);

            var building = PlacePlan();
            Assert.True(building != null);
            Assert.True(building.ConstructionRoot.activeSelf);
            Assert.Null(Inv.QuickSlots.Slots[0].PlacedItem);
            // Before any hit, progress starts at the 30 % the recipe does not charge for.
            Assert.Equal(0.3f, building.GetConstructionProgress(), 3);

            // Recipe 20 planks, 10 wood, 10 stone: 70 % charged, 10 % a hit.
            Hammer(building, 1);
            // One hit charges 10 % of the recipe: 20 − 2 = 18 planks, 10 − 1 = 9 wood, 10 − 1 = 9
            // stone.
            Assert.Equal(new[] { 18, 9, 9 }, new[] { Inv.GetAmountResourceByName("wood_plank"), Inv.GetAmountResourceByName("wood"), Inv.GetAmountResourceByName("stone") });
            Assert.Equal(0.4f, Support.Level.Hud.BaseBuildingStateInfoView.ConstructionProgressFilledSprite.fillAmount, 3);

            // Seven paid hits bring progress to 0.3 + 7 × 0.1 = 1.0, but the finished model only
            // appears on the next hit. That eighth hit charges nothing: 20 − 14 = 6 planks, 10 − 7
            // = 3 wood and 3 stone.
            Hammer(building, 6);
            Assert.Equal(1f, building.GetConstructionProgress(), 3);
            Assert.False(building.BuildingRoot.activeSelf);
            Hammer(building, 1);
            Assert.True(building.BuildingRoot.activeSelf);
            Assert.Equal(new[] { 6, 3, 3 }, new[] { Inv.GetAmountResourceByName("wood_plank"), Inv.GetAmountResourceByName("wood"), Inv.GetAmountResourceByName("stone") });
        }

        [Fact]
        public void HitsPayWhatTheBagHoldsAndOnlyAHammerBuilds() {
            StartLevel();
            Inv.AddItem("wood_plank", 3);
            var building = PlacePlan();

            // A crowbar on a construction site neither takes resources nor adds progress.
            building.Hit(BuildingPrefabs.Item("crowbar"), 1f);
            Assert.Equal(3, Inv.GetAmountResourceByName("wood_plank"));

            Hammer(building, 2);
            Assert.Equal(0, Inv.GetAmountResourceByName("wood_plank"));
            // 0.3 plus 0.075 for two part-paid hits. This fits each hit counting the share of its
            // 2-1-1 portion actually paid: 2 of 4 gives 0.05, then the last plank, 1 of 4, gives
            // 0.025.
            Assert.Equal(0.375f, building.GetConstructionProgress(), 3);
            Assert.True(building.ConstructionRoot.activeSelf);
        }

        [Fact]
        public void PlanIsKeptWhereBuildingIsNotAllowed() {
            // A 50-unit no-construction box around (100, 10, 100), the area the foundation tests
            // also build in.
            Support.Level.OnIslandBuilt = scene => {
                var zone = new GameObject("NoConstructionZone").AddComponent<BoxCollider>();
                zone.transform.localScale = new Vector3(50, 50, 50);
                zone.transform.position = new Vector3(100, 10, 100);
                zone.gameObject.AddComponent<Assets.Scripts.Controllers.World.NoConstructionZoneController>();
            };
            StartLevel();
            Inv.QuickSlots.Slots[0].PlacedItem = FactoryManager.ItemHolderFactory.GetItem("plan_shelter", 1);
            UICamera.Click(Support.Level.Hud.QuickSlotsPanel.QuickSlots[0].gameObject);
            EngineLoop.RunFrames(35);
            UICamera.Click(Support.Level.Hud.ActionButtons.AttackButton);

            // The tap in the blocked area neither consumes the plan nor leaves preview.
            Assert.Equal(1, Inv.QuickSlots.Slots[0].PlacedItem.Amount);
            Assert.True(Object.FindObjectOfType<BaseBuilding>().TemplateRoot.activeSelf);
        }

        /// <summary>A crowbar takes a placed foundation down in one hit; its recipe drops at the carry point.</summary>
        [Fact]
        public void CrowbarDemolishesAFoundationInOneHitAndDropsItsRecipe() {
            StartLevel();
            var foundation = BuildingPrefabs.PlaceFoundation(game, new Vector3(100, 10, 105));
            BuildingPrefabs.PlaceDevice<ConstructionCustomObject>(foundation, "electric_switch");

            // The target the melee raycast finds in front of the player.
            foundation.Hit(BuildingPrefabs.Item("hammer"), 1f);
            // A hammer on a finished foundation damages it, taking 200 down to 195.
            Assert.Equal(195f, foundation.GetHp());
            foundation.Hit(BuildingPrefabs.Item("crowbar"), 1f);
            // The frame lets the destruction take effect, after which the destroyed object
            // compares equal to null.
            EngineLoop.RunFrames(1);

            Assert.True(foundation == null);
            Assert.Empty(game.LevelManager.ConstructionManager.Constructions);
            var dropped = Object.FindObjectsOfType<WorldItem>();
            // Amounts are summed over all dropped items, as a recipe may land in more than one
            // stack.
            Assert.Equal(6, dropped.Where(w => w.ItemType == "wood_plank").Sum(w => w.ItemHolder.Amount));
            Assert.Equal(3, dropped.Where(w => w.ItemType == "metal_fragment").Sum(w => w.ItemHolder.Amount));
        }

        [Fact]
        public void DemolishedPartFreesItsPlacerForANewOne() {
            StartLevel();
            var foundation = BuildingPrefabs.PlaceFoundation(game, new Vector3(100, 10, 105));
            var part = BuildingPrefabs.PlaceDevice<ConstructionCustomObject>(foundation, "electric_switch");
            // The placer is the key under which the foundation holds this part.
            var placer = foundation.CustomPlacedObjects.Single(p => p.Value == part).Key;

            // The crowbar takes down only the part, and the foundation keeps its full 200 hit
            // points.
            part.Hit(BuildingPrefabs.Item("crowbar"), 1f);
            EngineLoop.RunFrames(1);

            Assert.True(foundation != null);
            Assert.Equal(200f, foundation.GetHp());
            // Construction mode turns placers back on, and the freed placer's collider is enabled
            // again, so a new switch can be placed there.
            foundation.EnableConstructionMode(true);
            Assert.True(placer.Collider.enabled);
            Assert.NotNull(BuildingPrefabs.PlaceDevice<ConstructionCustomObject>(foundation, "electric_switch"));
        }
    }
}
