/*
 * Applies the same pattern to world items: each SpawnList entry gets Amount rolls against its
 * percent Chance. Each success records a WorldItemSpawnPlacer with the entry's item type at a
 * random zone point. No objects are created here; placers are appended to WorldItemsPlacers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Spawn
{
    public class WorldItemsSpawnZone : SpawnZone
    {
        [HideInInspector] public List<WorldItemSpawnPlacer> WorldItemsPlacers = new List<WorldItemSpawnPlacer>();
        public List<SerializedWorldItemSpawnType> SpawnList;

        protected override void SpawnObjects()
        {
            foreach (SerializedWorldItemSpawnType environmentItem in SpawnList)
            {
                for (int i = 0; i < environmentItem.Amount; i++)
                {
                    if (Random.Range(0f, 100f) <= environmentItem.Chance)
                    {
                        var placer = new WorldItemSpawnPlacer();

                        Vector3 pos = ZoneApi.GetRandomPointVector3();

                        // The item sits 0.1 above the sampled terrain height, lower than the 0.6
                        // used for resource producers.
                        pos.y = Terrain.activeTerrain.SampleHeight(pos) + 0.1f;

                        placer.Position = pos;

                        placer.ItemName = environmentItem.WorldItemToSpawn.ItemType;

                        WorldItemsPlacers.Add(placer);
                    }
                }
            }
        }

        private void Update()
        {
        }
    }
}
