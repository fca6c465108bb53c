/*
 * These tests cover station and console objects: the blood-clearing station, a console driving a
 * platform, platform toggling, keycard readers and the world gate's open hours. Each test builds
 * its objects in Support.Level.OnIslandBuilt, and the test uses those objects right after
 * StartNewGame returns. The Point, Door and Activator helpers build waypoints, doors without
 * leaves, and activators that have a renderer and are linked to a door. The tests drive the
 * objects through Use, UICamera.Click, Activate or the game clock, run engine frames, and check
 * positions, labels, door states or stats.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.MovementObjects;
using Assets.Scripts.Models.MovementObjects.Door;
using Assets.Scripts.UI.GameUi.GameInventory;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Building {
    /// <summary>Blood clearing; consoles, keycards, platforms, the world gate.</summary>
    public class StationAndConsoleTests : EngineTest {
        /// <summary>
        /// Builds a waypoint that moves by time with a MoveValue of 0.5. Points are chained through
        /// NextPoint, so the last point is built first and passed as the next point of the one
        /// before it.
        /// </summary>
        static WayPoint Point(Vector3 at, WayPoint next = null) {
            var point = new GameObject("WayPoint").AddComponent<WayPoint>();
            point.transform.position = at;
            point.MovingType = WayPoint.MoveType.Time;
            point.MoveValue = 0.5f;
            point.NextPoint = next;
            return point;
        }

        /// <summary>
        /// An empty DoorLeaves array lets the door hold an activated state without any leaf
        /// objects.
        /// </summary>
        static Door Door(string name) {
            var door = new GameObject(name).AddComponent<Door>();
            door.DoorLeaves = new DoorLeaf[0];
            return door;
        }

        /// <summary>
        /// The activator gets a MeshRenderer with a Standard-shader material so that the keycard
        /// test can read the colour it sets; its LinkedObject is the door it opens.
        /// </summary>
        static T Activator<T>(Door door) where T : BaseActivator {
            var go = new GameObject(typeof(T).Name);
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            var activator = go.AddComponent<T>();
            activator.LinkedObject = door;
            return activator;
        }

        [Fact]
        public void StationPanelStartClearsTenInfectionPerPlasma() {
            // Two plasma and an infection of 50, with three Start clicks, should give 50 - 10 - 10
            // = 30. Each of the first two clicks spends one plasma, and the third click finds
            // none, so it clears nothing.
            Support.Level.RegisterUi<BloodClearingStationPanel>("BloodClearingStationPanel");
            BloodClearingStationInteractive station = null;
            // The station is created inside the island-built callback and captured in the local
            // variable, which is read once StartNewGame has returned.
            Support.Level.OnIslandBuilt = scene => {
                var go = new GameObject("blood_clearing_station");
                go.AddComponent<BoxCollider>();
                go.AddComponent<Rigidbody>();
                station = go.AddComponent<BloodClearingStationInteractive>();
                station.StrengthPoints = 100;
            };
            Support.Level.StartNewGame();
            station.BloodInventory.Add(FactoryManager.ItemHolderFactory.GetItem("plasma", 2));
            var infection = Support.Level.Player.PlayerStatsController.Infection;
            infection.CurrentValue = 50;

            station.Use(Support.Level.Player);
            var panel = Object.FindObjectOfType<BloodClearingStationPanel>();
            for (var i = 0; i < 3; i++) UICamera.Click(panel.StartBloodClearingButton);

            // The infection value is compared to three decimal places.
            Assert.Equal(30f, infection.CurrentValue, 3);
            Assert.Equal(0, station.BloodInventory.GetAmountResourceByName("plasma"));
        }

        /// <summary>The console dialog's first switch starts the linked platform, which tweens along its waypoints.</summary>
        [Fact]
        public void ConsoleSwitchStartsPlatformAlongItsWaypoints() {
            Platform platform = null; BaseConsole console = null; WayPoint last = null;
            Support.Level.OnIslandBuilt = scene => {
                var go = new GameObject("Platform");
                go.AddComponent<Rigidbody>();
                // The platform has two waypoints: it waits one second at (0, 5, 0) and then moves
                // to (0, 5, 10).
                last = Point(new Vector3(0, 5, 10));
                var first = Point(new Vector3(0, 5, 0), last);
                first.CompleteAction = Assets.Scripts.Controllers.WayPointController.WayPointCompleteAction.Wait;
                first.Delay = 1f;
                go.AddComponent<MovingObject>().LinkedWayPoints = new[] { first };
                platform = go.AddComponent<Platform>();
                console = new GameObject("Console").AddComponent<BaseConsole>();
                console.LinkedObjects = new BaseActivatedObject[] { platform };
            };
            var dialog = Support.Level.RegisterUi<ConsolePlayScreenView>("ConsoleDialog");
            // The dialog's class is outside the game's namespaces, so the prefab builder leaves its fields to us.
            dialog.CloseButton = new GameObject("CloseButton");
            dialog.SwitchButton1 = new GameObject("SwitchButton1");
            dialog.SwitchButton2 = new GameObject("SwitchButton2");
            dialog.ActivatedObjectStateLabel1 = new GameObject("Label1").AddComponent<UILabel>();
            dialog.ActivatedObjectStateLabel2 = new GameObject("Label2").AddComponent<UILabel>();
            // The buttons and labels are parented under the dialog with their local positions
            // kept. Because they are now part of its hierarchy, any Instantiate copy of the dialog
            // gets its own copies, and its fields point to those copies.
            foreach (var part in new Component[] { dialog.CloseButton.transform, dialog.SwitchButton1.transform, dialog.SwitchButton2.transform,
                         dialog.ActivatedObjectStateLabel1, dialog.ActivatedObjectStateLabel2 })
                part.transform.SetParent(dialog.transform, false);
            Support.Level.StartNewGame();

            console.Use(Support.Level.Player);
            var view = Object.FindObjectOfType<ConsolePlayScreenView>();
            // The label reads Closed before the switch is clicked and Open after it, so the first
            // switch button drives the first linked object.
            Assert.Equal("Closed", view.ActivatedObjectStateLabel1.text);
            UICamera.Click(view.SwitchButton1);
            Assert.Equal("Open", view.ActivatedObjectStateLabel1.text);
            // After 30 frames the test expects the platform to be still at the first point, held
            // by that point's one-second wait; 30 more frames bring it to the last point.
            EngineLoop.RunFrames(30);
            Assert.Equal(new Vector3(0, 5, 0), platform.transform.position);
            EngineLoop.RunFrames(30);

            Assert.Equal(last.transform.position, platform.transform.position);
        }

        [Fact]
        public void SwitchedOffPlatformStopsAndResumesItsLeg() {
            Platform platform = null;
            Support.Level.OnIslandBuilt = scene => {
                var go = new GameObject("Platform");
                go.AddComponent<MovingObject>().LinkedWayPoints = new[] { Point(new Vector3(0, 0, 10)) };
                platform = go.AddComponent<Platform>();
            };
            Support.Level.StartNewGame();

            // Activate toggles the platform. The first call starts the leg, the second stops it
            // partway after six frames, and the third resumes it.
            platform.Activate();
            EngineLoop.RunFrames(6);
            platform.Activate();
            var stopped = platform.transform.position;
            EngineLoop.RunFrames(10);
            Assert.Equal(stopped, platform.transform.position);
            // The stop must be strictly inside the leg, away from both the start at z = 0 and the
            // end at z = 10, so the stop really happened mid-move.
            Assert.True(stopped.z > 0 && stopped.z < 10);

            platform.Activate();
            // Twelve more frames finish the remaining part of the leg and leave the platform
            // exactly at the waypoint.
            EngineLoop.RunFrames(12);
            Assert.Equal(new Vector3(0, 0, 10), platform.transform.position);
        }

        [Fact]
        public void KeycardReaderOpensOnlyForAKeycardInTheInventory() {
            Door green = null, red = null; ColorKeycardActivator greenReader = null, redReader = null;
            Support.Level.OnIslandBuilt = scene => {
                green = Door("GreenDoor");
                red = Door("RedDoor");
                greenReader = Activator<ColorKeycardActivator>(green);
                greenReader.RequiredItems = new[] { "keycard_green" };
                redReader = Activator<ColorKeycardActivator>(red);
                redReader.RequiredItems = new[] { "keycard_red" };
            };
            Support.Level.StartNewGame();   // the new-game kit holds keycard_green

            greenReader.Use(Support.Level.Player);
            redReader.Use(Support.Level.Player);

            // Only the reader whose required keycard is in the inventory opens its door, and that
            // reader's renderer turns green.
            Assert.True(green.ActivatedState);
            Assert.False(red.ActivatedState);
            Assert.Equal(Color.green, greenReader.GetComponent<Renderer>().material.color);
        }

        [Fact]
        public void WorldGateIsOpenFromEightPmToEightAm() {
            WorldGateController gate = null;
            Support.Level.OnIslandBuilt = scene => {
                gate = new GameObject("WorldGate").AddComponent<WorldGateController>();
                gate.DoorObject = Door("Gate");
                gate.DoorLowPolyObject = Door("GateLowPoly");
            };
            var game = Support.Level.StartNewGame();
            var clock = game.LevelManager.WorldController.GameTimeController;

            // The hour is turned into a fraction of the full cycle; for example, 20.1 gives 20.1 /
            // 24 = 0.8375 of the cycle. Two frames then let the gate react, and both door objects
            // must agree on their state.
            bool OpenAt(float hour) {
                clock.SetCurrentCycleTime(clock.GetFullCycleTime() * hour / 24f);
                EngineLoop.RunFrames(2);
                Assert.Equal(gate.DoorObject.ActivatedState, gate.DoorLowPolyObject.ActivatedState);
                return gate.DoorObject.ActivatedState;
            }

            // The hours 19.9 and 20.1 sit on either side of the opening at 20:00, and 7.9 and 8.1
            // sit on either side of the closing at 8:00.
            Assert.False(OpenAt(19.9f));
            Assert.True(OpenAt(20.1f));
            Assert.True(OpenAt(7.9f));
            Assert.False(OpenAt(8.1f));
        }
    }
}
