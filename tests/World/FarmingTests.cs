/*
 * Works a garden bed through planting, clock-driven growth and harvest. PlaceBed adds the bed
 * prefab, two plant models and the bed panel to the island scene, starts a game, and has the
 * level's world object creator place one bed. The tests fill that bed's inventory with seeds or
 * other items. Growth is driven by moving PlantTime into the past and running frames, and the
 * asserted model scale and slot contents follow each stage.
 */
using System;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World.Farming;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.GameUi.Farming;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.World {
    using Level = Tests.Support.Level;

    /// <summary>A placed garden bed, its panel's plant button, growth by the wall clock and the harvest.</summary>
    public class FarmingTests : WorldTest {
        /// <summary>
        /// Kept so PlaceBed can reach the level manager after the game has started.
        /// </summary>
        GameManager _game;

        /// <summary>The garden_bed prefab (two plant places and a central one) and the plant models.</summary>
        GardenBedController PlaceBed() {
            Scene = () => {
                var bed = new GameObject("garden_bed");
                // The template stays inactive so its scripts do not wake before it is
                // instantiated.
                bed.SetActive(false);
                bed.AddComponent<BoxCollider>();
                var controller = bed.AddComponent<GardenBedController>();
                // Two side places and one central place: several seeds in the slot put the model
                // under Place1, while a single seed takes the central place.
                controller.PlantPlaces = new System.Collections.Generic.List<GameObject> { Child(bed, "Place1"), Child(bed, "Place2") };
                controller.PlantPlaceCentral = Child(bed, "PlaceCentral");
                Level.Register("garden_bed", bed);
                foreach (var plant in new[] { "lettuce_plant", "corn_plant" }) {
                    var model = new GameObject(plant);
                    model.SetActive(false);
                    Level.Register(plant, model);
                }
                Level.RegisterUi<GardenBedPanel>("GardenBedPanel");
            };
            _game = Level.StartNewGame();

            // The pool entry is cast to ItemFarming; the cast yields null if the entry is of
            // another type.
            var item = FactoryManager.ItemBasePool.GetItem("garden_bed") as ItemFarming;
            // The bed is placed at a fixed point with no rotation, and then found by its
            // controller.
            _game.LevelManager.WorldObjectsCreator.CreateFarmingObject(item, new Vector3(105f, 10f, 100f), Vector3.zero);
            return Object.FindObjectOfType<GardenBedController>();
        }

        static void PutInBed(GardenBedController bed, string itemName, int amount) {
            bed.MainInventory.Add(FactoryManager.ItemHolderFactory.GetItem(itemName, amount));
        }

        [Fact]
        public void SeedPlantedFromThePanelGrowsByTheClockAndIsHarvested() {
            GardenBedController bed = PlaceBed();
            PutInBed(bed, "seed_lettuce", 3);
            // Use opens the bed's panel, which holds the plant button.
            Assert.True(bed.Use());
            var panel = Object.FindObjectOfType<GardenBedPanel>();

            // Planting takes one seed (3 down to 2) and puts the lettuce model at its start scale
            // of 0.2, due to finish two hours later.
            UICamera.Click(panel.PlantButton);
            Assert.Equal("lettuce_plant", bed.CurrentPlant.PlantName);
            Assert.Equal(2, bed.MainInventory.Slots[0].PlacedItem.Amount);
            Transform model = bed.PlantPlaces[0].transform.GetChild(0);
            Assert.Equal(0.2f, model.localScale.x, 2);
            Assert.Equal(bed.PlantTime.AddHours(2), bed.FinishGrowTime);

            // One of its two hours has passed: halfway between the start and end sizes.
            bed.PlantTime = DateTime.Now.AddHours(-1);
            EngineLoop.RunFrames(61);
            // Halfway through two hours: 0.2 + (1.0 − 0.2) × 0.5 = 0.6, so the full-grown scale
            // works out to 1.0.
            Assert.Equal(0.6f, model.localScale.x, 2);

            // Grown, but the two seeds left in the slot are kept until the player takes them.
            bed.PlantTime = DateTime.Now.AddHours(-3);
            EngineLoop.RunFrames(61);
            Assert.Equal("seed_lettuce", bed.MainInventory.Slots[0].PlacedItem.Item.Names[0]);
            Assert.Equal(2, bed.MainInventory.Slots[0].PlacedItem.Amount);
            // Emptying the slot by hand frees it, so the next update can put the harvest there.
            bed.MainInventory.Slots[0].PlacedItem = null;
            EngineLoop.RunFrames(61);
            Assert.True(bed.IsGrowUpFinished);
            Assert.Null(bed.CurrentPlant);
            // The harvest is two lettuce in slot 0, and both the plant and its model are gone.
            Assert.Equal("lettuce", bed.MainInventory.Slots[0].PlacedItem.Item.Names[0]);
            Assert.Equal(2, bed.MainInventory.Slots[0].PlacedItem.Amount);
            Assert.Equal(0, bed.PlantPlaces[0].transform.childCount);
        }

        [Fact]
        public void SingleSeedTakesTheCentralPlaceAndEmptiesTheSlot() {
            GardenBedController bed = PlaceBed();
            PutInBed(bed, "seed_corn", 1);
            // A lone seed goes to the central place instead of Place1, and its slot ends up empty.
            bed.PlantSeed();
            Assert.Equal(1, bed.PlantPlaceCentral.transform.childCount);
            Assert.Equal(0, bed.PlantPlaces[0].transform.childCount);
            Assert.Null(bed.MainInventory.Slots[0].PlacedItem);
        }

        [Fact]
        public void PlantButtonWithoutSeedsPlantsNothing() {
            GardenBedController bed = PlaceBed();
            // With nothing in the slot, PlantSeed plants nothing.
            bed.PlantSeed();
            Assert.Null(bed.CurrentPlant);
            PutInBed(bed, "stone", 2);
            // Stones are not seeds: nothing is planted and both stones stay in the slot.
            bed.PlantSeed();
            Assert.Null(bed.CurrentPlant);
            Assert.Equal(2, bed.MainInventory.Slots[0].PlacedItem.Amount);
        }
    }
}
