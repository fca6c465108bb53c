/*
 * Represents one square cell of a partitioned world map, centred at PosX, PosZ with side Size. It
 * collects the trees, resource producers, item placers and animal spawn zones registered to it.
 * IsPointInside tests only x and z against open bounds, so a point exactly on an edge belongs to
 * no cell; for PosX 0 and Size 100, the x range is -50 to 50 exclusive. The Add methods append
 * without checking for duplicates, and ManualUpdate has an empty body.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.World.Spawn;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.SpacePartitioning
{
    public class GameSpaceCluster
    {
        public bool IsActive { get; set; }
        public float PosX;
        public float PosZ;
        public float Size;

        public List<BasicTreeData> TreesInstances = new List<BasicTreeData>();
        public List<ResourceProducerWorldPlacer> MineSources = new List<ResourceProducerWorldPlacer>();
        public List<WorldItemSpawnPlacer> ItemsPlacers = new List<WorldItemSpawnPlacer>();
        public List<AnimalsSpawnZone> AnimalSpawnZones = new List<AnimalsSpawnZone>();

        public bool IsPointInside(Vector3 position)
        {
            if (position.x > PosX - Size/2f && position.x < PosX + Size/2f)
                if (position.z > PosZ - Size/2f && position.z < PosZ + Size/2f)
                    return true;
            return false;
        }

        public void AddTree(BasicTreeData tree)
        {
            TreesInstances.Add(tree);
        }

        public void AddMineSources(ResourceProducerWorldPlacer mineSource)
        {
            MineSources.Add(mineSource);
        }

        public void AddItemPlacer(WorldItemSpawnPlacer placer)
        {
            ItemsPlacers.Add(placer);
        }

        public void AddAnimalSpawnZone(AnimalsSpawnZone zone)
        {

            AnimalSpawnZones.Add(zone);
        }

        public void ManualUpdate(float timeDelta, bool debugMode = false)
        {
        
        }
    }

    /// <summary>
    /// Lightweight record of one tree instance: its position, height scale and instance id.
    /// </summary>
    public class BasicTreeData
    {
        public Vector3 Position;
        public float HeightScale;
        public int TreeInstanceId;


        public BasicTreeData(Vector3 position, float heightscale, int treeInstanceId)
        {
            Position = position;
            HeightScale = heightscale;
            TreeInstanceId = treeInstanceId;
        }
    }


}
