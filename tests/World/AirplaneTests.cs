/*
 * Tests start a new game with a passing airplane built into the scene, run the engine loop with
 * half-second frames and inspect the crates named "Air Drop" left behind. StartWithAirplane sets
 * the Scene builder before calling Level.StartNewGame, so _manager is assigned by the time the
 * game is running.
 */
using System.Linq;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Airplanes;
using Assets.Scripts.Models;
using UnityEngine;
using Xunit;

namespace Tests.World {
    using Level = Tests.Support.Level;

    /// <summary>The passing airplane of a new game drops a crate of supplies halfway along its path.</summary>
    public class AirplaneTests : WorldTest {
        PassingAirplaneManager _manager;
        /// <summary>
        /// Saved so Dispose can restore the shared frame time; otherwise later tests would keep
        /// running with half-second frames.
        /// </summary>
        readonly float _frameTime = EngineLoop.FrameTime;

        void StartWithAirplane() {
            Scene = () => _manager = BuildAirplane();
            Level.StartNewGame();
        }

        public override void Dispose() {
            EngineLoop.FrameTime = _frameTime;
            base.Dispose();
        }

        /// <summary>
        /// Queried again on every access, so lengths reflect the crates that exist now.
        /// </summary>
        static InventoryBox[] Crates => Object.FindObjectsOfType<InventoryBox>().Where(b => b.Name == "Air Drop").ToArray();

        [Fact]
        public void NewGameAirplaneDropsACrateOfSuppliesAndFliesOn() {
            StartWithAirplane();
            PassingAirplane plane = _manager.AirplaneModel;
            Assert.True(plane.InFlight);
            Assert.True(plane.AirplaneModel.activeSelf);

            // Halfway along its 6000 units at 200 per second.
            EngineLoop.FrameTime = 0.5f;
            // Half of 6000 units is 3000, which takes 15 seconds at 200 per second, or 30 frames
            // of 0.5 seconds.
            Assert.True(RunUntil(() => Crates.Length == 1, 5f));
            InventoryBox crate = Crates[0];
            Assert.Equal(300f, crate.transform.position.y);
            Assert.True(crate.Undestroyable);
            Inventory supplies = crate.GetInventory();
            Assert.InRange(supplies.GetAmountResourceByName("water_bottle"), 1, 7);
            Assert.InRange(supplies.GetAmountResourceByName("canned_food_fish"), 2, 3);
            Assert.InRange(supplies.GetAmountResourceByName("ammo_colt"), 6, 12);
            Assert.Equal(4, supplies.Slots.Count(s => s.PlacedItem != null));

            Assert.True(RunUntil(() => !plane.InFlight, 5f));
            Assert.False(plane.AirplaneModel.activeSelf);
            Assert.Single(Crates);
        }

        [Fact]
        public void TopRewardLevelCanGiveTheLargeMetalLoad() {
            StartWithAirplane();
            EngineLoop.FrameTime = 0.5f;
            // A pass is 60 frames of half a second.
            EngineLoop.RunFrames(62);
            // 6000 units at 200 per second take 30 seconds, which is the 60 frames of a pass. The
            // 62 frames per run leave a margin so each flight ends before the next
            // ActivateAirplane call.
            for (int flight = 0; flight < 24; flight++) {
                _manager.ActivateAirplane(5);
                EngineLoop.RunFrames(62);
            }
            // Level 5 draws one of six rewards; the last is 20 to 60 metal fragments (other draws give at most 12).
            Assert.Equal(25, Crates.Length);
            Assert.Contains(Crates, c => c.GetInventory().GetAmountResourceByName("metal_fragment") >= 20);
        }
    }
}
