/*
 * These tests build a small electric grid on a wooden foundation and check how it behaves: power,
 * toggling, moving a generator to another unit, save and restore, line numbering and damage. Every
 * test first calls BuildGrid, which fills the fields below. BuildGrid registers the prefabs and
 * the grid dialogs, starts a game, places the foundation and five devices, and then links them
 * through their dialogs. The tests then act on the devices through Use, OnEcuChanged or Hit and
 * run engine frames before asserting on the devices and on the level's ElectricityManager.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive.Electricity;
using Assets.Scripts.Models.Interactive.Electricity.ControlUnit;
using Assets.Scripts.Models.MultiplayerWorld;
using Assets.Scripts.UI.GameUi.Electricity;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Building {
    public class ElectricGridTests : EngineTest {
        GameManager game;
        Assets.Scripts.Models.MapConstructions.ConstructionObject foundation;
        ElectricalControlUnitInteractive ecu;
        ElectricSwitchInteractive lineSwitch;
        ElectricConsumer lamp;
        GasGeneratorInteractive generator;
        FuelTankInteractive tank;

        /// <summary>A foundation with a control unit, switch, lamp, generator and fuel tank placed on it, each
        /// linked by the first pick in its grid dialog's popup list.</summary>
        void BuildGrid() {
            // Prefabs and dialog UIs are registered before StartNewGame, because
            // BuildingPrefabs.Register also clears the world pools that the new game fills.
            BuildingPrefabs.Register();
            Support.Level.RegisterUi<ElectricSwitchDialogView>("ElectricSwitchDialogView");
            Support.Level.RegisterUi<ElectricConsumerDialogView>("ElectricConsumerDialogView");
            Support.Level.RegisterUi<GeneratorDialogView>("GeneratorDialogView");
            Support.Level.RegisterUi<FuelTankPanel>("FuelTankPanel");
            game = Support.Level.StartNewGame();
            // The foundation's prefab has six placers. BuildGrid fills five of them below, which
            // leaves exactly one free for the tests that add a second control unit or a second
            // switch.
            foundation = BuildingPrefabs.PlaceFoundation(game, new Vector3(100, 10, 105));
            // PlaceDevice takes the first empty placer, so these five calls fill the placers in
            // this order; a seventh device on this foundation would get null.
            ecu = BuildingPrefabs.PlaceDevice<ElectricalControlUnitInteractive>(foundation, "control_unit");
            lineSwitch = BuildingPrefabs.PlaceDevice<ElectricSwitchInteractive>(foundation, "electric_switch");
            lamp = BuildingPrefabs.PlaceDevice<ElectricConsumer>(foundation, "lamp");
            generator = BuildingPrefabs.PlaceDevice<GasGeneratorInteractive>(foundation, "gas_generator");
            tank = BuildingPrefabs.PlaceDevice<FuelTankInteractive>(foundation, "fuel_tank");
            // A long tap opens the switch's dialog, while a plain Use on the switch is what the
            // tests use to toggle its line; the generator and the tank open their dialogs through
            // Use.
            lineSwitch.ByLongTapUse();
            generator.Use();
            tank.Use();
            EngineLoop.RunFrames(1);   // the popup lists start
            // Setting each popup's value to the control unit's Id links the switch, the generator
            // and the tank to that unit.
            Object.FindObjectOfType<ElectricSwitchDialogView>().PopupList.value = ecu.Id;
            Object.FindObjectOfType<GeneratorDialogView>().PopupList.value = ecu.Id;
            Object.FindObjectOfType<FuelTankPanel>().PopupList.value = ecu.Id;
            // The lamp's dialog is opened only after the switch has been linked, so the switch has
            // a LineId for the lamp's popup to pick.
            lamp.Use();
            EngineLoop.RunFrames(1);
            Object.FindObjectOfType<ElectricConsumerDialogView>().PopupList.value = lineSwitch.LineId;
            // Three fuel cells go in; after one fuel tick the test expects 3 - 1 = 2 cells left
            // and one empty_fuel_cell in the destination inventory.
            tank.SourceInventory.Add(FactoryManager.ItemHolderFactory.GetItem("fuel_cell", 3));
        }

        [Fact]
        public void SwitchTapLightsLampStartsGeneratorAndBurnsFuelCell() {
            BuildGrid();
            var grid = game.LevelManager.ElectricityManager;
            // Each grid list holds one object of its kind here, so index 0 of each list must be
            // the device placed above.
            Assert.Equal(new object[] { ecu, lineSwitch, lamp, generator, tank },
                new object[] { grid.ControlUnits[0], grid.Switches[0], grid.Consumers[0], grid.Generators[0], grid.FuelTanks[0] });

            // The first plain Use turns the line on; the second Use below turns it off, and one
            // frame is then enough for the lamp and the generator to report off.
            lineSwitch.Use();
            EngineLoop.RunFrames(40); // a little over one second: one fuel tick

            Assert.Equal(EcuState.Working, ecu.State);
            Assert.True(generator.IsWorking);
            Assert.True(lamp.LampController.IsOn);
            Assert.Equal(2, tank.CurrentFuelCellsAmount);
            Assert.Equal(1, tank.DestinationInventory.GetAmountResourceByName("empty_fuel_cell"));

            lineSwitch.Use();
            EngineLoop.RunFrames(1);
            Assert.False(lamp.LampController.IsOn);
            Assert.False(generator.IsWorking);
        }

        [Fact]
        public void GeneratorMovedToAnotherUnitLeavesTheOldUnitsTotalsAndStops() {
            BuildGrid();
            // The generator is asserted to be working right after the Use, with no frames run, so
            // it starts within the call.
            lineSwitch.Use();
            Assert.True(generator.IsWorking);
            // The sixth and last free placer takes the second control unit.
            var secondEcu = BuildingPrefabs.PlaceDevice<ElectricalControlUnitInteractive>(foundation, "control_unit");

            // Moving the generator must zero all three power totals on the old unit, and the new
            // unit holds it as disabled rather than working.
            generator.OnEcuChanged(secondEcu);

            Assert.Equal(0f, ecu.PowerEcuManager.CurrentProducePower);
            Assert.Equal(0f, ecu.PowerEcuManager.MaxProducePower);
            Assert.Equal(0f, ecu.PowerEcuManager.CurrentFuelConsumptionPerHour);
            Assert.False(generator.IsWorking);
            Assert.Contains(generator, secondEcu.PowerEcuManager.DisabledGenerators);
        }

        [Fact]
        public void SavedGridRestoresEachLampOnItsOwnSwitch() {
            BuildGrid();
            // The second switch is linked to the same unit but gets no lamp, so after the restore
            // exactly one of the two switches should own the lamp.
            var secondSwitch = BuildingPrefabs.PlaceDevice<ElectricSwitchInteractive>(foundation, "electric_switch");
            secondSwitch.OnEcuChanged(ecu);
            var constructions = game.LevelManager.ConstructionManager.GetSerializedConstructionObjects();
            var grid = game.LevelManager.ElectricityManager.GetItemsToSerialize();

            // The level's load path (LevelManager.RestoreFromModel) on a fresh grid.
            game.LevelManager.ConstructionManager.EraseObject(foundation);
            // Object.Destroy takes effect only at the end of the frame, so one frame runs before
            // the grid is initialised again and rebuilt.
            Object.Destroy(foundation.gameObject);
            EngineLoop.RunFrames(1);
            game.LevelManager.ElectricityManager.Init(game);
            game.LevelManager.ConstructionManager.RebuildMapConstructions(constructions);
            game.LevelManager.ElectricityManager.RestoreFromModel(grid);

            var restored = game.LevelManager.ElectricityManager;
            Assert.Single(restored.Consumers);
            Assert.Equal(2, restored.Switches.Count);
            Assert.Equal(restored.Switches[0], restored.Consumers[0].ParentSwitch);
            Assert.Single(restored.Switches[0].ConnectedConsumers);
            Assert.Empty(restored.Switches[1].ConnectedConsumers);
            Assert.Equal(restored.ControlUnits[0], restored.Generators[0].ParentEcu);
        }

        [Fact]
        public void SwitchPickingItsUnitAgainGetsALineNoOtherSwitchUses() {
            BuildGrid();
            // Both switches sit on the same unit; re-picking that unit for lineSwitch must not
            // hand it the line that secondSwitch already uses.
            var secondSwitch = BuildingPrefabs.PlaceDevice<ElectricSwitchInteractive>(foundation, "electric_switch");
            secondSwitch.OnEcuChanged(ecu);

            lineSwitch.OnEcuChanged(ecu);

            Assert.NotEqual(secondSwitch.LineId, lineSwitch.LineId);
        }

        [Fact]
        public void HitSwitchLosesHitPointsAndDemolishedLampLeavesItsLineAndOtherPlacedObjects() {
            BuildGrid();
            var boxItem = (Assets.Scripts.Models.Items.ItemGroundPlaced)BuildingPrefabs.Item("wooden_box");
            // The box is placed before any hit, and pool key 0 is checked before and after both
            // hits to show that neither hit removes unrelated objects from the pool.
            game.LevelManager.WorldObjectsCreator.CreateGroundPlacementObject(boxItem, new Vector3(90, 10, 90), Vector3.zero);
            Assert.True(WorldObjectsPool.InteractiveObjectsPool.ContainsKey(0));

            lineSwitch.Hit(BuildingPrefabs.Item("hammer"), 1f);
            EngineLoop.RunFrames(1);

            // One hammer hit leaves the switch at 145 hit points.
            Assert.Equal(145f, lineSwitch.GetHp());
            // Unity's overloaded == makes a destroyed object compare equal to null, so this checks
            // that the switch survived the hit.
            Assert.True(lineSwitch != null);
            Assert.True(WorldObjectsPool.InteractiveObjectsPool.ContainsKey(0));
            Assert.Contains(lineSwitch, game.LevelManager.ElectricityManager.Switches);

            // A crowbar breaks the lamp; it leaves its switch's line and the grid that is saved.
            lamp.GetComponent<Assets.Scripts.Models.MapConstructions.ConstructionCustomObject>().Hit(BuildingPrefabs.Item("crowbar"), 1f);
            EngineLoop.RunFrames(1);
            Assert.Empty(lineSwitch.ConnectedConsumers);
            // The lamp was the unit's only consumer, so the unit's maximum consumption drops to
            // zero once the lamp is gone.
            Assert.Equal(0f, ecu.MaxPowerConsumption);
            Assert.Empty(game.LevelManager.ElectricityManager.Consumers);
            Assert.True(WorldObjectsPool.InteractiveObjectsPool.ContainsKey(0));
        }
    }
}
