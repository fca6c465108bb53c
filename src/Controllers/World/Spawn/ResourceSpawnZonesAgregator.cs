/*
 * Finds the active ResourceProducersSpawnZone and WorldItemsSpawnZone components on this object
 * and its children, keeps them in public lists, and passes the GameManager to each one's Init,
 * resource producer zones first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Spawn
{
    public class ResourceSpawnZonesAgregator : MonoBehaviour
    {
        private GameManager _gameManager;

        [HideInInspector] public List<ResourceProducersSpawnZone> ResourceSpawnZones;
        [HideInInspector] public List<WorldItemsSpawnZone> WorldItemsSpawnZones;

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
            ResourceSpawnZones = new List<ResourceProducersSpawnZone>(GetComponentsInChildren<ResourceProducersSpawnZone>());
            foreach (var spawnZone in ResourceSpawnZones)
                spawnZone.Init(_gameManager);
            WorldItemsSpawnZones = new List<WorldItemsSpawnZone>(GetComponentsInChildren<WorldItemsSpawnZone>());
            foreach (var worldItemsSpawnZone in WorldItemsSpawnZones)
                worldItemsSpawnZone.Init(_gameManager);
        }
    }
}
