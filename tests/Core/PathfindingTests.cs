using Assets.Scripts.Pathfinding;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Core {
    public class PathfindingTests : EngineTest {
        // The navigation test scene: its mover searches a grid path with A* over the binary heap
        // and walks it to the fixed target point at its speed.
        [Fact]
        public void NavigationTestMoverWalksItsAStarPathToTheTarget() {
            var go = new GameObject("NavigationTest");
            go.SetActive(false);
            go.transform.position = new Vector3(-600f, 39f, 100f);
            var mover = go.AddComponent<AStarAdHocSimpleMovement>();
            go.AddComponent<NavigationTest>();
            go.SetActive(true);

            EngineLoop.RunFrames(30);
            Vector3 halfway = go.transform.position;
            Assert.InRange(Vector3.Distance(new Vector3(-600f, 39f, 100f), halfway), 4.5f, 5.5f);
            EngineLoop.RunFrames(240);

            Assert.Equal(new Vector3(-615.3448f, 39f, 125f), go.transform.position);
        }
    }
}
