/*
 * Keeps track of the garden beds in the current scene. Init must run first because it creates the
 * prefab caches and the bed list. RefreshFarmingData rebuilds beds from the selected scene's save
 * entry, restoring position, rotation, inventory and the current plant with its start time, while
 * ItemPlaced registers beds the player places. Both feed the list that GetItemsToSerialize turns
 * into save models. Bed and plant prefabs are loaded by reference name on first use and then
 * cached.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.MultiplayerWorld;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Farming
{
    public class FarmingManager : MonoBehaviour
    {
        private GameManager _gameManager;
        private Dictionary<string, GameObject> _plantPrefabs;
        private Dictionary<string, GameObject> _gardenBedPrefabs;

        private List<GardenBedController> _gardenBeds;

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
            _plantPrefabs = new Dictionary<string, GameObject>();
            _gardenBedPrefabs = new Dictionary<string, GameObject>();
            _gardenBeds = new List<GardenBedController>();
        }

        /// <summary>
        /// Does nothing when the save holds no entry for the selected scene.
        /// </summary>
        public void RefreshFarmingData()
        {
            var saveLoadManager = _gameManager.DataManager.SaveLoadManager;
            var sceneName = _gameManager.LevelManager.SelectedScene;
            if (saveLoadManager.GameWorldSaveModel.AllScenesSaveModel.ScenesData.ContainsKey(sceneName))
            {
                var saveModel = saveLoadManager.GameWorldSaveModel.AllScenesSaveModel.ScenesData[sceneName];
                foreach (var gardenBedData in saveModel.GardenBeds)
                {
                    var gardenBed = PlaceGardenBed(gardenBedData.Position, gardenBedData.Rotation, gardenBedData.BaseItemName);
                    gardenBed.Init(_gameManager);

                    IInventoryThing inventoryThing = gardenBed.GetComponent<Models.IInventoryThing>();
                    // Inventory is restored only when the save has one and the bed carries an
                    // IInventoryThing. Each saved entry is rebuilt with BuildInventoryBase, and
                    // the whole list is set in one call.
                    if (gardenBedData.InventoryList != null && inventoryThing != null)
                    {
                        List<Inventory> newInventoryList = new List<Inventory>();
                        foreach (var inventory in gardenBedData.InventoryList.InventoryList)
                            newInventoryList.Add(inventory.BuildInventoryBase());
                        inventoryThing.SetInventoryList(newInventoryList);
                    }
                    if (!string.IsNullOrEmpty(gardenBedData.CurrentPlant))
                        gardenBed.AddPlantByName(gardenBedData.CurrentPlant, gardenBedData.StartTime);
                    
                    // Set on the bed after restoring, as ItemPlaced does for new beds.
                    gardenBed.BaseItemName = gardenBedData.BaseItemName;
                    _gardenBeds.Add(gardenBed);
                }
            }
        }

        public void ItemPlaced(ItemBase item, GameObject go)
        {
            var gardenBed = go.GetComponent<GardenBedController>();
            gardenBed.Init(_gameManager);
            // The first of the item's names becomes the bed's base item name.
            gardenBed.BaseItemName = item.Names[0];
            _gardenBeds.Add(gardenBed);
            // Beds with an IBaseInteractive are also registered in WorldObjectsPool with id -1.
            // Beds rebuilt by RefreshFarmingData are not registered here.
            var worldInteractive = go.GetComponent<Models.Interactive.Interfaces.IBaseInteractive>();
            if (worldInteractive != null)
                WorldObjectsPool.AddGroundPlacedItem(worldInteractive, -1);
        }

        /// <summary>
        /// Instantiates without a parent, so the local Euler angles set here equal the world
        /// rotation. Returns null if the prefab has no GardenBedController.
        /// </summary>
        public GardenBedController PlaceGardenBed(Vector3 position, Vector3 rotation, string gardenBedPrefabName)
        {
            var prefab = GetGardenBedByName(gardenBedPrefabName);
            var go = Instantiate(prefab);
            go.transform.position = position;
            go.transform.localEulerAngles = rotation;
            return go.GetComponent<GardenBedController>();
        }

        public void RemoveGardenBed(GardenBedController gardenBed)
        {
            if (_gardenBeds.Contains(gardenBed))
                _gardenBeds.Remove(gardenBed);
        }

        /// <summary>
        /// Returns the cached prefab when present, or else loads it by reference name. Only
        /// successful loads are cached, so a missing name is tried again on every call.
        /// </summary>
        public GameObject GetPlantByName(string plantName)
        {
            if (_plantPrefabs.ContainsKey(plantName))
                return _plantPrefabs[plantName];
            var res = GameResourcesManager.LoadPrefabFromReference(plantName);
            if (res != null)
            {
                _plantPrefabs[plantName] = res;
                return res;
            }

            return null;
        }

        public GameObject GetGardenBedByName(string gardenBedName)
        {
            if (_gardenBedPrefabs.ContainsKey(gardenBedName))
                return _gardenBedPrefabs[gardenBedName];
            // The name is resolved through the item pool to an ItemFarming, and that item's Prefab
            // reference is what gets loaded. The result is cached under the item name, not the
            // prefab reference.
            var item = FactoryManager.ItemBasePool.GetItem(gardenBedName) as ItemFarming;
            var res = GameResourcesManager.LoadPrefabFromReference(item.Prefab);
            if (res != null)
            {
                _gardenBedPrefabs[gardenBedName] = res;
                return res;
            }

            return null;
        }

        public List<GardenBedSaveModel> GetItemsToSerialize()
        {
            List<GardenBedSaveModel> itemsToSerialize = new List<GardenBedSaveModel>();
            foreach (var t in _gardenBeds)
            {
                // Unity's == treats destroyed beds as null, so beds removed from the world without
                // RemoveGardenBed are skipped rather than saved.
                if (t == null)
                    continue;
                itemsToSerialize.Add(t.GetModel());
            }

            return itemsToSerialize;
        }
    }
}
