/*
 * Drives the default Pickup through a new game. Each test starts a level whose island scene gets
 * the Pickup prefab, a condition dialog and a car placer moved to a fixed spot. It then works the
 * spawned car through the HUD car buttons, the hood dialog, RepairCarPart, the on-its-side check,
 * and a save followed by a load. The car is looked up in the scene on every access, and its
 * starting gas and part conditions come from the Pickup prefab, so every worked repair number
 * depends on those prefab values.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World.Technics;
using Assets.Scripts.Models;
using Assets.Scripts.UI.GameUi.InteractiveItemDialogs;
using UnityEngine;
using Xunit;

namespace Tests.World {
    using Level = Tests.Support.Level;

    /// <summary>The default Pickup placed on a new game, driven with the HUD car buttons, repaired at the hood.</summary>
    public class CarTests : WorldTest {
        /// <summary>
        /// Where the car placer is moved to; the first test expects the new car at exactly this
        /// point.
        /// </summary>
        static readonly Vector3 PlacerPosition = new Vector3(120f, 10f, 100f);

        /// <summary>
        /// Assigns Scene, replacing anything set before, so the island build registers the prefabs
        /// and moves the placer before the level initialises; then it starts the new game that
        /// spawns the car.
        /// </summary>
        GameManager StartWithCar() {
            Scene = () => {
                RegisterPickup();
                RegisterConditionDialog();
                // The placer is moved inside the scene build because the car is expected at this
                // position once the level has started.
                Object.FindObjectOfType<CarPlacer>().transform.position = PlacerPosition;
            };
            return Level.StartNewGame();
        }

        /// <summary>
        /// Found anew on each access, so after a load it returns whichever car the scene holds at
        /// that point.
        /// </summary>
        static OihCarController Car => Object.FindObjectOfType<OihCarController>();

        /// <summary>The CarConditionDialogView prefab: a label and a repair button per car part.</summary>
        static void RegisterConditionDialog() {
            // Labels and buttons are read by (int)CarPartType, so both arrays need room for every
            // part index the tests use.
            var view = Level.BuildUi<CarConditionDialogView>("CarConditionDialogView");
            view.PartConditionLabels = new UILabel[9];
            view.RepairButtons = new GameObject[9];
            for (int i = 0; i < 9; i++) {
                view.PartConditionLabels[i] = Child(view.gameObject, "Label" + i).AddComponent<UILabel>();
                view.RepairButtons[i] = Child(view.gameObject, "Repair" + i);
            }
            Level.Register("CarConditionDialogView", view.gameObject);
        }

        /// <summary>
        /// Puts the items straight into the bag; the fragment count read from the whole player
        /// inventory after a repair shows the repair draws them from there.
        /// </summary>
        static void AddToBag(string itemName, int amount) {
            Level.Player.InventoryController.PlayerInventory.BagInventory.Add(FactoryManager.ItemHolderFactory.GetItem(itemName, amount));
        }

        [Fact]
        public void NewGamePlacesPickupThatTheCarButtonsDrive() {
            StartWithCar();
            OihCarController car = Car;
            Assert.Equal(PlacerPosition, car.transform.position);
            Assert.Equal(8, car.TrunkInventory.GetInventory().MaxSlotsAmount);

            // Use on an upright car seats the player: the car becomes the interaction controller's
            // car and the player is parented to the seat.
            Assert.True(car.Use());
            Assert.Same(car, Level.Player.WorldInteractionController.CarController);
            Assert.Same(car.PlayerPlaceInCar.transform, Level.Player.transform.parent);

            var widget = Level.Hud.CarControlWidget;
            // OnPress(true) holds a button down until a matching OnPress(false) releases it.
            widget.AccelButton.SendMessage("OnPress", true);
            widget.RightTurnButton.SendMessage("OnPress", true);
            EngineLoop.RunFrames(5);
            // With accelerate and right turn both held, throttle and steer are each expected at
            // 0.5, compared to three decimals.
            Assert.Equal(0.5f, car.VehicleContr.throttleInput, 3);
            // The gamepad's centred right stick leaves the held steer button in force.
            Assert.Equal(0.5f, car.VehicleContr.steerInput, 3);
            // Releasing accelerate alone drops throttle to zero within one frame, while the steer
            // button stays held.
            widget.AccelButton.SendMessage("OnPress", false);
            EngineLoop.RunFrames(1);
            Assert.Equal(0f, car.VehicleContr.throttleInput);
            // With the tank empty the held steer button no longer steers.
            car.GasLevel = 0f;
            EngineLoop.RunFrames(1);
            Assert.Equal(0f, car.VehicleContr.steerInput);

            // The beams object starts switched off in the prefab, so the click must be what turns
            // it on.
            UICamera.Click(widget.CarLightsButton);
            Assert.True(car.CarHeadlightGo.activeSelf);
            UICamera.Click(widget.LeaveCarButton);
            Assert.Null(Level.Player.WorldInteractionController.CarController);
        }

        [Fact]
        public void HoodDialogRepairsBodyWithExactlyTheFragmentsNeeded() {
            GameManager game = StartWithCar();
            OihCarController car = Car;
            AddToBag("metal_fragment", 27);
            // Using the hood opens the condition dialog that the scene registered.
            car.HoodObject.GetComponent<CarHoodController>().Use();
            var dialog = Object.FindObjectOfType<CarConditionDialogView>();
            // The body starts at 73.6 and the label shows 73%, so the percentage is cut down to a
            // whole number rather than rounded.
            Assert.Equal("ui-car_part-body: 73%", dialog.PartConditionLabels[(int)CarPartType.Body].text);

            // From 73.6 the body lacks 26.4 points, so 27 fragments cover it; all 27 are expected
            // to be spent and the body to stop at exactly 100, not 100.6.
            UICamera.Click(dialog.RepairButtons[(int)CarPartType.Body]);
            Assert.Equal(100f, car.CarPartsConditions[CarPartType.Body]);
            Assert.Equal(0, Level.Player.InventoryController.PlayerInventory.GetAmountResourceByName("metal_fragment"));
            Assert.Equal("ui-car_part-body: 100%", dialog.PartConditionLabels[(int)CarPartType.Body].text);
        }

        [Fact]
        public void TooFewFragmentsRaiseTheBodyOnePointEach() {
            StartWithCar();
            AddToBag("metal_fragment", 10);
            Car.RepairCarPart(CarPartType.Body);
            // With too few fragments each one adds a single point: 73.6 + 10 = 83.6.
            Assert.Equal(83.6f, Car.CarPartsConditions[CarPartType.Body], 3);
        }

        [Fact]
        public void PartIsSwappedOnlyForABetterOne() {
            StartWithCar();
            var oil = FactoryManager.ItemHolderFactory.GetItem("car_oil", 1);
            oil.Condition = 80f;
            Level.Player.InventoryController.PlayerInventory.BagInventory.Add(oil);
            // The oil starts at 50; the 80 item is better, so the two swap, leaving the car at 80
            // and the item at 50.
            Car.RepairCarPart(CarPartType.Oil);
            Assert.Equal(80f, Car.CarPartsConditions[CarPartType.Oil]);
            Assert.Equal(50f, oil.Condition);
            // The item now holds only 50, worse than the car's 80, so a second repair changes
            // nothing.
            Car.RepairCarPart(CarPartType.Oil);
            Assert.Equal(80f, Car.CarPartsConditions[CarPartType.Oil]);
        }

        [Fact]
        public void GasCanFillsTheTankUpToItsMaximum() {
            StartWithCar();
            var can = FactoryManager.ItemHolderFactory.GetItem("gas_can_medium", 1);
            can.FluidAmount = 20f;
            Level.Player.InventoryController.PlayerInventory.BagInventory.Add(can);
            // The tank starts at 30, and a can holding 20 empties into it: 30 + 20 = 50.
            Car.RepairCarPart(CarPartType.Gasoline);
            Assert.Equal(50f, Car.GasLevel);
            Assert.Equal(0f, can.FluidAmount);
            // Another 15 would reach 65, but only 10 fit: the tank stops at 60 with 5 left in the
            // can, and a full tank reads as gasoline condition 100.
            can.FluidAmount = 15f;
            Car.RepairCarPart(CarPartType.Gasoline);
            Assert.Equal(60f, Car.GasLevel);
            Assert.Equal(5f, can.FluidAmount);
            Assert.Equal(100f, Car.CarPartsConditions[CarPartType.Gasoline]);
        }

        [Theory]
        [InlineData(90f)]
        [InlineData(270f)]
        public void CarOnEitherSideIsFlaggedAndRightedOnUse(float roll) {
            StartWithCar();
            OihCarController car = Car;
            // A roll of 90 or 270 degrees lays the car on its left or right side.
            car.transform.localEulerAngles = new Vector3(0f, 45f, roll);
            // After these frames the car is expected to have raised NeedRespawn.
            EngineLoop.RunFrames(95);
            Assert.True(car.NeedRespawn);

            // On a flagged car, Use still returns true but rights the car instead of seating the
            // player: the flag clears, the roll returns to zero and no car is taken.
            Assert.True(car.Use());
            Assert.False(car.NeedRespawn);
            float z = car.transform.localEulerAngles.z;
            // Euler angles wrap, so a zero roll may read just under 360.
            Assert.True(z < 0.01f || z > 359.99f);
            Assert.Null(Level.Player.WorldInteractionController.CarController);
        }

        [Fact]
        public void SavedCarIsPlacedAgainOnLoad() {
            GameManager game = StartWithCar();
            // Belts and position are changed after the spawn, so only the save can bring these
            // values back, not the prefab or the placer.
            Car.CarPartsConditions[CarPartType.Belts] = 12f;
            Car.transform.position = new Vector3(130f, 10f, 90f);
            game.DataManager.SaveLoadManager.SaveGame();
            // The player is moved away before the load; the checks expect the car back at its
            // saved spot regardless.
            Level.Player.transform.position = new Vector3(-50f, 10f, -50f);

            game.DataManager.SaveLoadManager.LoadGame();
            // Waits until the reloaded level is initialised and holds a car with conditions set,
            // then runs one more frame before the checks.
            Assert.True(RunUntil(() => game.CurrentGameState == GameState.LevelInitialized && Car != null && Car.CarPartsConditions != null));
            EngineLoop.RunFrames(1);
            Assert.Equal(12f, Car.CarPartsConditions[CarPartType.Belts]);
            Assert.Equal(new Vector3(130f, 10f, 90f), Car.transform.position);
        }
    }
}
