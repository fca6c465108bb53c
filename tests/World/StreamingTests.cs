/*
 * Checks how the level's GameSpaceManager streams world content in clusters around the player.
 * StartWithZones adds a spawn zone aggregator with a near item zone, a far item zone and a stone
 * producer zone to the island scene. The tests then move the player, run a frame, and read which
 * clusters are active, where the single pooled item and producer sit, and which placers are
 * collected. FastClusterSearch is checked against the two cluster centres.
 */
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.Spawn;
using Assets.Scripts.Models;
using UnityEngine;
using Xunit;

namespace Tests.World {
    using Level = Tests.Support.Level;

    /// <summary>GameSpaceManager switches the clusters' producers and items by the player's distance.</summary>
    public class StreamingTests : WorldTest {
        /// <summary>
        /// These fields are set inside the scene build, so they can be read only after
        /// StartWithZones has run.
        /// </summary>
        ResourceSpawnZonesAgregator _zones;
        WorldItemsSpawnZone _near, _far;

        // The player starts at (100, 10, 100): the cluster centred on (0, 0) is on, the one on (-2000, 0) is off.
        GameManager StartWithZones(string itemName = "stone") {
            // Adds to Scene instead of replacing it, so a test that sets its own Scene first, such
            // as the arrow prefab, keeps it.
            Scene += () => {
                _zones = BuildSpawnZones();
                // The near zone lies in the cluster around the player's start; the far one lies in
                // the cluster centred on (-2000, 0).
                _near = AddItemZone(_zones, new Vector3(110f, 0f, 110f), itemName, 1);
                _far = AddItemZone(_zones, new Vector3(-1500f, 0f, 10f), itemName, 1);
                AddStoneZone(_zones, new Vector3(120f, 0f, 120f));
            };
            return Level.StartNewGame();
        }

        static void MovePlayer(Vector3 position) {
            Level.Player.transform.position = position;
            // One frame lets the manager react to the new position.
            EngineLoop.RunFrames(1);
        }

        [Fact]
        public void ClustersPlaceAndPoolProducersAndItemsAsThePlayerMoves() {
            GameManager game = StartWithZones();
            // Single holds because only one stone WorldItem object exists, shared by the placers
            // of both zones.
            WorldItem item = Object.FindObjectsOfType<WorldItem>().Single(w => w.ItemType == "stone");
            ResourceProducer stone = Object.FindObjectsOfType<ResourceProducer>().Single(p => p.ProducerType == ResourceProducerType.Stone);
            Assert.Equal(_near.WorldItemsPlacers[0].Position, item.transform.position);
            Assert.Equal(_zones.ResourceSpawnZones[0].ResourceProducerPlacers[0].Position, stone.transform.position);
            // At the start only the cluster around (0, 0) is on.
            Assert.Equal(1, game.LevelManager.GameSpaceManager.GetActiveClusters().Count);

            // Far from both zones no cluster is active: the item is hidden and the producer is
            // pooled back at the origin.
            MovePlayer(new Vector3(3000f, 10f, 3000f));
            Assert.Empty(game.LevelManager.GameSpaceManager.GetActiveClusters());
            Assert.False(item.gameObject.activeSelf);
            Assert.Equal(Vector3.zero, stone.transform.position);

            // Back near the far zone: its placer takes the pooled item.
            MovePlayer(new Vector3(-1500f, 10f, 0f));
            Assert.True(item.gameObject.activeSelf);
            Assert.Equal(_far.WorldItemsPlacers[0].Position, item.transform.position);
        }

        [Fact]
        public void FastSearchFindsTheClusterCentredNearestThePoint() {
            GameManager game = StartWithZones();
            var manager = game.LevelManager.GameSpaceManager;
            // (500, -500) is about 707 from (0, 0) and farther from (-2000, 0); (-1500, 10) is 500
            // from (-2000, 0) but 1500 from (0, 0).
            var cluster = manager.FastClusterSearch(new Vector3(500f, 0f, -500f));
            Assert.NotNull(cluster);
            Assert.Equal(0f, cluster.PosX);
            Assert.Equal(0f, cluster.PosZ);
            cluster = manager.FastClusterSearch(new Vector3(-1500f, 0f, 10f));
            Assert.Equal(-2000f, cluster.PosX);
            Assert.Equal(0f, cluster.PosZ);
            // The far zone's placer is filed under the cluster its position falls in.
            Assert.Contains(_far.WorldItemsPlacers[0], cluster.ItemsPlacers);
        }

        [Fact]
        public void ItemPickedUpTwiceFromTwoPlacersCollectsBoth() {
            StartWithZones();
            var player = Level.Player;
            WorldItem item = Object.FindObjectsOfType<WorldItem>().Single(w => w.ItemType == "stone");
            // Taken as a baseline so the final check counts only the two pickups.
            int before = player.InventoryController.PlayerInventory.GetAmountResourceByName("stone");

            // A distance of 1 puts the item in reach, and the ground pickup button then takes it.
            player.WorldInteractionController.UpdateNearWorldItem(1f, item);
            player.WorldInteractionController.GetItemFromGroundButtonClicked();
            // The pickup marks the near placer collected and hides the pooled object.
            Assert.True(_near.WorldItemsPlacers[0].IsCollected);
            Assert.False(item.gameObject.activeSelf);

            // Both clusters on: the far placer takes the pooled object, and picking it up collects that placer.
            MovePlayer(new Vector3(-1000f, 10f, 0f));
            Assert.True(item.gameObject.activeSelf);
            player.WorldInteractionController.UpdateNearWorldItem(1f, item);
            player.WorldInteractionController.GetItemFromGroundButtonClicked();
            Assert.True(_far.WorldItemsPlacers[0].IsCollected);
            // One stone from each placer: before + 2.
            Assert.Equal(before + 2, player.InventoryController.PlayerInventory.GetAmountResourceByName("stone"));
        }

        [Fact]
        public void ItemWithItsOwnPrefabSpawnsThatPrefab() {
            // "arrow" is an ItemArrow whose reference names its own prefab.
            Scene = () => {
                // The prefab is built inactive and registered under the item's name.
                var arrow = new GameObject("arrow");
                arrow.SetActive(false);
                arrow.AddComponent<BoxCollider>();
                arrow.AddComponent<WorldItem>();
                Level.Register("arrow", arrow);
            };
            StartWithZones("arrow");
            WorldItem item = Object.FindObjectsOfType<WorldItem>().Single(w => w.ItemType == "arrow");
            // Unity names an instantiated copy after its source plus "(Clone)", so the spawned
            // item comes from the registered arrow prefab and not from the zone's sample object.
            Assert.Equal("arrow(Clone)", item.gameObject.name);
        }
    }
}
