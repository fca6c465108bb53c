/*
 * Turns the inspector SpawnList into resource producer placement records by overriding
 * SpawnZone.SpawnObjects. Each entry gets Amount independent rolls, and a roll succeeds when a 0
 * to 100 value is at most Chance, so Amount 5 with Chance 40 yields about two placers. Each placer
 * sits at a random zone point raised to terrain height plus 0.6. New placers are appended to
 * ResourceProducerPlacers without clearing earlier results.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Spawn
{
    public class ResourceProducersSpawnZone : SpawnZone
    {
        [HideInInspector] public List<ResourceProducerWorldPlacer> ResourceProducerPlacers = new List<ResourceProducerWorldPlacer>();
        public List<SerializedResourceProducerSpawnType> SpawnList;

        protected override void SpawnObjects()
        {
            foreach (SerializedResourceProducerSpawnType producerSpawn in SpawnList)
            {
                for (int i = 0; i < producerSpawn.Amount; i++)
                {
                    if (Random.Range(0f, 100f) <= producerSpawn.Chance)
                    {
                        var resourcesProducerWorldPlacer = new ResourceProducerWorldPlacer();

                        Vector3 pos = ZoneApi.GetRandomPointVector3();
                        // Needs Terrain.activeTerrain to exist; the height is sampled at the
                        // point's x and z.
                        pos.y = Terrain.activeTerrain.SampleHeight(pos) + 0.6f;
                        resourcesProducerWorldPlacer.Position = pos;
                        resourcesProducerWorldPlacer.ProducerType = producerSpawn.ResourceProducerPlacerType;

                        ResourceProducerPlacers.Add(resourcesProducerWorldPlacer);
                    }
                }
            }
        }

        private void Update()
        {
        }
    }
}
