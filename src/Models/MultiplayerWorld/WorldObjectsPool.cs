/*
 * Keeps process-wide registries of world items, resource producers, interactive objects and life
 * forms, each a static dictionary keyed by integer id with its own next-free counter. Every method
 * creates its dictionary on first use, so none needs setup. Add methods take either the next
 * counter value or an id from the caller and write that id back onto the object. Remove methods
 * destroy the object and drop its entry, and ClearWorld resets three of the four registries.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Interactive.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Models.MultiplayerWorld
{
    /// <summary>
    /// all needed game objects manager
    /// </summary>
    public class WorldObjectsPool
    {
        /// <summary>
        /// These are the next ids handed out when an Add call gets -1. They only grow, until
        /// ClearWorld sets three of them back to 0; it leaves FreeInteractiveObjId as is.
        /// </summary>
        public static int FreeId;
        public static int FreeResSpawnerId;
        public static int FreeInteractiveObjId;
        public static int FreeAnimalId;
        public static Dictionary<int, WorldItem> WorldItemsPool;
        public static Dictionary<int, ResourceProducer> ResourceSpawnersPool;
        public static Dictionary<int, IBaseInteractive> InteractiveObjectsPool;
        public static Dictionary<int, BasicLifeForm> AnimalsPool;

        /// <summary>
        /// With globalId -1 the item takes FreeId: if FreeId is 3, the item is stored under 3,
        /// GlobalId is set to 3 and FreeId moves to 4. A given id leaves FreeId unchanged, and the
        /// indexer replaces any entry already under it, so a later automatic id equal to it would
        /// replace that item.
        /// </summary>
        public static void AddWorldItem(WorldItem item, int globalId = -1)
        {
            if (WorldItemsPool == null)
                WorldItemsPool = new Dictionary<int, WorldItem>();
            if (globalId == -1)
            {
                WorldItemsPool[FreeId] = item;
                item.GlobalId = FreeId;
                FreeId++;
            }
            else
            {
                WorldItemsPool[globalId] = item;
                item.GlobalId = globalId;
            }
        }

        /// <summary>
        /// Destroys the item before dropping its entry; an unknown id only logs an error.
        /// </summary>
        public static void RemoveWorldItem(int item)
        {
            if (WorldItemsPool == null)
                WorldItemsPool = new Dictionary<int, WorldItem>();
            if (WorldItemsPool.ContainsKey(item))
            {
                WorldItemsPool[item].DestroyObject();
                WorldItemsPool.Remove(item);
            }
            else
                Debug.LogError("World item with ID " + item + " not found");
        }

        public static void AddResourceSpawner(ResourceProducer item, int globalId = -1)
        {
            if (ResourceSpawnersPool == null)
                ResourceSpawnersPool = new Dictionary<int, ResourceProducer>();
            if (globalId == -1)
            {
                ResourceSpawnersPool[FreeResSpawnerId] = item;
                item.GlobalId = FreeResSpawnerId;
                FreeResSpawnerId++;
            }
            else
            {
                ResourceSpawnersPool[globalId] = item;
                item.GlobalId = globalId;
            }
        }

        /// <summary>
        /// A producer already in OnDestroyState is not destroyed again, but its entry is still
        /// removed.
        /// </summary>
        public static void RemoveResourceSpawner(int item)
        {
            if (ResourceSpawnersPool == null)
                ResourceSpawnersPool = new Dictionary<int, ResourceProducer>();
            if (ResourceSpawnersPool.ContainsKey(item))
            {
                if (!ResourceSpawnersPool[item].OnDestroyState)
                    ResourceSpawnersPool[item].DestroyObject();
                ResourceSpawnersPool.Remove(item);
            }
            else
                Debug.LogError("World item with ID " + item + " not found");
        }

        /// <summary>
        /// Follows the same id rules as AddWorldItem, using FreeInteractiveObjId.
        /// </summary>
        public static void AddGroundPlacedItem(IBaseInteractive item, int globalId = -1)
        {
            if (InteractiveObjectsPool == null)
                InteractiveObjectsPool = new Dictionary<int, IBaseInteractive>();
            if (globalId == -1)
            {
                InteractiveObjectsPool[FreeInteractiveObjId] = item;
                item.GlobalId = FreeInteractiveObjId;
                FreeInteractiveObjId++;
            }
            else
            {
                InteractiveObjectsPool[globalId] = item;
                item.GlobalId = globalId;
            }
        }

        /// <summary>
        /// The GameObject is read before the entry is removed and then passed to Unity's
        /// Object.Destroy, which Unity carries out at the end of the frame.
        /// </summary>
        public static void RemoveGroundPlacedItem(int item)
        {
            if (InteractiveObjectsPool == null)
                InteractiveObjectsPool = new Dictionary<int, IBaseInteractive>();
            if (InteractiveObjectsPool.ContainsKey(item))
            {
                var go = InteractiveObjectsPool[item].MainGameObject;
                InteractiveObjectsPool.Remove(item);
                Object.Destroy(go);
            }
            else
                Debug.LogError("Interactive item with ID " + item + " not found");
        }

        /// <summary>
        /// Follows the same id rules, but the id is written to the life form's Id property rather
        /// than GlobalId.
        /// </summary>
        public static void AddLifeForm(BasicLifeForm item, int globalId = -1)
        {
            if (AnimalsPool == null)
                AnimalsPool = new Dictionary<int, BasicLifeForm>();
            if (globalId == -1)
            {
                AnimalsPool[FreeAnimalId] = item;
                item.Id = FreeAnimalId;
                FreeAnimalId++;
            }
            else
            {
                AnimalsPool[globalId] = item;
                item.Id = globalId;
            }
        }

        /// <summary>
        /// Destroys every world item, resource producer and life form, empties those three
        /// dictionaries and sets their counters to 0. Interactive objects and their counter are
        /// left untouched.
        /// </summary>
        public static void ClearWorld()
        {
            if (WorldItemsPool == null)
                WorldItemsPool = new Dictionary<int, WorldItem>();
            foreach (var singleItem in WorldItemsPool)
            {
                singleItem.Value.DestroyObject();
            }
            WorldItemsPool.Clear();
            FreeId = 0;
            if (ResourceSpawnersPool == null)
                ResourceSpawnersPool = new Dictionary<int, ResourceProducer>();
            foreach (var resSpawner in ResourceSpawnersPool)
            {
                resSpawner.Value.DestroyObject();
            }
            ResourceSpawnersPool.Clear();
            FreeResSpawnerId = 0;
            if (AnimalsPool == null)
                AnimalsPool = new Dictionary<int, BasicLifeForm>();
            foreach (var singleAnimal in AnimalsPool)
            {
                singleAnimal.Value.DestroyObject();
            }
            AnimalsPool.Clear();
            FreeAnimalId = 0;
        }
    }
}
