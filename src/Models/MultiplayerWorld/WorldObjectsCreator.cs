/*
 * Spawns objects into the game world and registers them. Dropped items are instantiated from their
 * default spawn prefab, initialized as WorldItems, added to WorldObjectsPool and announced in the
 * player's log. Ground-placed, farming and airdrop objects are instantiated under a GroundObjects
 * root and then handed to their manager or to the pool. Removal requests go to the pool by
 * GlobalId. Init must run first, as it creates the root object.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Models.MultiplayerWorld
{
    public class WorldObjectsCreator : MonoBehaviour
    {
        private GameManager _gameManager;
        private GameObject _groundPlacedRoot;

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
            _groundPlacedRoot = new GameObject("GroundObjects");
        }

        public void CreateWorldItem(ItemHolder itemHolder, Vector3 position, Vector3 rotation, int itemId = -1)
        {
            GameObject itemObj = null;
            WorldItem thrownItem = null;
            itemObj = GameResourcesManager.InstantiateFromReference(itemHolder.Item.DefaultSpawnPrefab, null, false);
            thrownItem = itemObj.GetComponent<WorldItem>();
            thrownItem.Init(_gameManager, itemHolder);
            // -1 keeps the GlobalId left by Init; any other value overwrites it, and the same
            // itemId goes to the pool.
            if (itemId != -1) thrownItem.GlobalId = itemId;
            itemObj.transform.position = position;
            itemObj.transform.rotation = Quaternion.Euler(rotation);

            WorldObjectsPool.AddWorldItem(thrownItem, itemId);

            // The localized message is a format string whose {0} receives the localized item name.
            string log = string.Format(Localization.Get("item_was_dropped_on_the_ground"), Localization.Get(itemHolder.Item.LocalizedName));
            _gameManager.LevelManager.Player.PlayerUiController.ShowLogText(log);
        }

        public void RemoveWorldItem(WorldItem item)
        {
            // Only the pool entry is removed, by GlobalId; nothing here destroys the object.
            WorldObjectsPool.RemoveWorldItem(item.GlobalId);
        }

        public void CreateGroundPlacementObject(ItemGroundPlaced item, Vector3 position, Vector3 rotation)
        {
            var createdObject = CreateWorldObject(item, position, rotation);
            // Only ground-placed objects get IInitializable.Init here. Farming objects are set up
            // by FarmingManager.ItemPlaced, and airdrops are registered without init.
            InitIfNeeded(createdObject);
            _gameManager.LevelManager.GroundPlacedItemsManager.ItemPlaced(item, createdObject);
        }
        
        public void CreateFarmingObject(ItemGroundPlaced item, Vector3 position, Vector3 rotation)
        {
            var createdObject = CreateWorldObject(item, position, rotation);
            _gameManager.LevelManager.FarmingManager.ItemPlaced(item, createdObject);
        }

        public GameObject CreateAirdropObject(ItemGroundPlaced item, Vector3 position, Vector3 rotation)
        {
            var createdObject = CreateWorldObject(item, position, rotation);
            var ibi = createdObject.GetComponent<IBaseInteractive>();
            // Airdrops are registered with id -1 only when they carry an IBaseInteractive, and the
            // object is returned to the caller either way.
            if (ibi != null)
                WorldObjectsPool.AddGroundPlacedItem(ibi, -1);
            return createdObject;
        }

        public void RemoveGroundPlacementObject(IBaseInteractive item)
        {
            WorldObjectsPool.RemoveGroundPlacedItem(item.GlobalId);
        }

        public void RemoveResourceSpawner(ResourceProducer item)
        {
        }

        private void InitIfNeeded(GameObject go)
        {
            // Looks only at the root object of the instance, so an IInitializable on a child is
            // not initialized.
            var initializable = go.transform.GetComponent<IInitializable>();
            if (initializable != null)
                initializable.Init(_gameManager);
        }

        private GameObject CreateWorldObject(ItemGroundPlaced item, Vector3 position, Vector3 rotation)
        {
            // Parented to the GroundObjects root, then given a world position and an Euler
            // rotation in degrees.
            var createdObject = GameResourcesManager.InstantiateFromReference(item.Prefab, _groundPlacedRoot, false);
            createdObject.transform.position = position;
            createdObject.transform.rotation = Quaternion.Euler(rotation);
            return createdObject;
        }
    }
}
