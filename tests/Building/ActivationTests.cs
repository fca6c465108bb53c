/*
 * Builds a door, a leaf with two timed waypoints and a linked activator inside the level's
 * island-built hook. It then starts a new game, uses the activator and runs frames until the
 * leaf's tween should have finished.
 */
using Assets.Scripts.Models;
using Assets.Scripts.Models.MovementObjects;
using Assets.Scripts.Models.MovementObjects.Door;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Building {
    public class ActivationTests : EngineTest {
        /// <summary>A scene button linked to a door; using it opens the door, whose leaf tweens to its open waypoint.</summary>
        [Fact]
        public void ButtonOpensDoorAndLeafMovesToItsOpenWaypoint() {
            Door door = null; DoorLeaf leaf = null; InteractiveActivator button = null;
            // The hook runs while the level is built. It is cleared in `finally` so later tests
            // don't build these objects too.
            Support.Level.OnIslandBuilt = scene => {
                door = new GameObject("Door").AddComponent<Door>();
                leaf = new GameObject("Leaf").AddComponent<DoorLeaf>();
                // The open waypoint is listed first and sits at x = 2, the position the leaf is
                // expected to reach.
                var open = new GameObject("Open").AddComponent<WayPoint>();
                open.transform.position = new Vector3(2, 0, 0);
                open.MoveValue = 0.5f;
                open.MovingType = WayPoint.MoveType.Time;
                var closed = new GameObject("Closed").AddComponent<WayPoint>();
                closed.MoveValue = 0.5f;
                closed.MovingType = WayPoint.MoveType.Time;
                leaf.LinkedWayPoints = new[] { open, closed };
                door.DoorLeaves = new[] { leaf };
                var buttonGo = new GameObject("Button");
                buttonGo.AddComponent<MeshRenderer>();
                button = buttonGo.AddComponent<InteractiveActivator>();
                button.LinkedObject = door;
            };
            try {
                Support.Level.StartNewGame();
            } finally { Support.Level.OnIslandBuilt = null; }

            button.Use();
            // Thirty frames must cover the 0.5 time value of the open waypoint's move.
            EngineLoop.RunFrames(30);

            Assert.True(door.ActivatedState);
            Assert.Equal(new Vector3(2, 0, 0), leaf.transform.position);
        }
    }
}
