/*
 * Records items placed on the ground by mapping each GameObject to its item name, registers
 * interactive ones with WorldObjectsPool, and converts them to and from save models. Initialize
 * creates the root object that restored items are parented under. Loading creates each object,
 * records it through ItemPlaced, then initializes it and restores hit points and inventories.
 * Saving walks the recorded map and reads the same data back off each object's components.
 */
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.MultiplayerWorld;
using Assets.Scripts.Models.SaveModels;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class GroundPlacedItemsManager : MonoBehaviour
	{
        private GameObject _groundItemsRoot;

        /// <summary>
        /// Keyed by the GameObject, so recording the same object twice throws ArgumentException
        /// from Add. Destroyed objects stay in the map, and GetItemsToSerialize skips them.
        /// </summary>
        public Dictionary<GameObject, string> PlacedItems = new Dictionary<GameObject, string>();

        private GameManager _gameManager;
        
        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
            _groundItemsRoot = new GameObject("GroundItemsRoot");
            _groundItemsRoot.transform.position = Vector3.zero;
            _groundItemsRoot.transform.localScale = Vector3.one;
            _groundItemsRoot.transform.rotation = Quaternion.identity;
        }

        public void ItemPlaced(ItemBase item, GameObject go)
        {
            // Records the item under its first name; the overload below takes the name directly.
            PlacedItems.Add(go, item.Names[0]);
            var ibi = go.GetComponent<IBaseInteractive>();
            if (ibi != null)
            {
                WorldObjectsPool.AddGroundPlacedItem(ibi, -1);
            }
        }

        public void ItemPlaced(GameObject go, string itemName)
        {
            PlacedItems.Add(go, itemName);
            var ibi = go.GetComponent<IBaseInteractive>();
            if (ibi != null)
            {
                WorldObjectsPool.AddGroundPlacedItem(ibi, -1);
            }
        }

        /// <summary>
        /// An item is restored only when its TemplatePrefab is set; the object itself is created
        /// from Prefab.
        /// </summary>
        public void PlaceSavedItems(List<GroundItemSaveModel> items, GameManager gameManager)
        {
            foreach (var item in items)
            {
                // The saved name must resolve to an ItemGroundPlaced.
                var itemToPlace = FactoryManager.ItemHolderFactory.GetItem(item.BaseItemName, 1).Item as ItemGroundPlaced;
                if (!string.IsNullOrEmpty(itemToPlace.TemplatePrefab))
                {
                    GameObject go = GameResourcesManager.InstantiateFromReference(itemToPlace.Prefab, _groundItemsRoot, false);
                    // Position and rotation are set in world space after instantiation, and
                    // rotation comes from the stored Euler angles.
                    go.transform.position = item.Position;
                    go.transform.rotation = Quaternion.Euler(item.Rotation);
                    ItemPlaced(go, itemToPlace.Names[0]);
                    var initable = go.GetComponent<IInitializable>();
                    if (initable != null)
                    {
                        initable.Init(_gameManager);
                    }
                    // A saved Hp of 0 leaves hit points at their defaults. GetItemsToSerialize
                    // writes 0 for objects without IHitable.
                    if (item.Hp > 0f)
                    {
                        var hitable = go.GetComponent<IHitable>();
                        if (hitable != null)
                        {
                            hitable.SetMaxHp(item.Hp);
                        }
                    }

                    var invThing = go.GetComponent<IInventoryThing>();
                    // Each saved inventory is rebuilt into a live Inventory, and the whole list
                    // replaces the object's contents.
                    if (item.InventoryList != null && invThing != null)
                    {
                        List<Controllers.InventoryData.Inventory> invList = new List<InventoryData.Inventory>();
                        foreach(var inv in item.InventoryList.InventoryList)
                            invList.Add(inv.BuildInventoryBase());
                        invThing.SetInventoryList(invList);
                    }
                }
            }
        }


        public List<GroundItemSaveModel> GetItemsToSerialize()
        {
            List<GroundItemSaveModel> items = new List<GroundItemSaveModel>();
            foreach (KeyValuePair<GameObject, string> pair in PlacedItems)
            {
                // Unity reports destroyed GameObjects as equal to null, so removed items are left
                // out of the save without being taken out of the map.
                if (pair.Key == null)
                    continue;

                GroundItemSaveModel item = new GroundItemSaveModel();
                item.BaseItemName = pair.Value;
                IHitable hitable = pair.Key.GetComponent<IHitable>();
                item.Hp = hitable != null ? hitable.GetHp() : 0f;
                Transform transform = pair.Key.transform;
                item.Position = transform.transform.position;
                item.Rotation = transform.transform.rotation.eulerAngles;
                // Stays null for objects without IInventoryThing, and a null list makes
                // PlaceSavedItems skip the inventory restore.
                item.InventoryList = null;

                var invThing = pair.Key.GetComponent<IInventoryThing>();
                if(invThing != null)
                    item.InventoryList = new InventoryBaseListSaveModel(invThing.GetInventoryList());

                items.Add(item);
            }
            return items;
        }
    }
}
