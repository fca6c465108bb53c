using System.Collections.Generic;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.Spawn;
using Assets.Scripts.Models;
using Assets.Scripts.Models.MultiplayerWorld;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Loot
{
    /// <summary>
    /// A loot spot. Each SpawnList entry is tried Amount times, each try passing with Chance
    /// percent, and every pass lays one copy of its world item here, under this zone.
    /// </summary>
    public class LootZone : MonoBehaviour
    {
        public List<SerializedWorldItemSpawnType> SpawnList = new List<SerializedWorldItemSpawnType>();

        private GameManager _gameManager;

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
        }

        /// <summary>
        /// Runs once per level load (new game or restore); the loot goes away with the scene.
        /// </summary>
        public void CheckPlayer()
        {
            foreach (var entry in SpawnList)
            {
                for (int i = 0; i < entry.Amount; i++)
                {
                    if (Random.Range(0f, 100f) <= entry.Chance)
                    {
                        var itemObj = Instantiate(entry.WorldItemToSpawn.gameObject, transform);
                        itemObj.transform.position = transform.position;
                        var worldItem = itemObj.GetComponent<WorldItem>();
                        worldItem.Init(_gameManager, FactoryManager.ItemHolderFactory.GetItem(worldItem.ItemType, 1));
                        // Registered so that picking it up removes it from the world.
                        WorldObjectsPool.AddWorldItem(worldItem);
                    }
                }
            }
        }
    }
}
