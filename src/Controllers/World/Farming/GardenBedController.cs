/*
 * Runs a placeable garden bed that grows one plant from a seed in its inventory and turns the
 * grown plant into a harvest item in the same slot. Init must run first, because it sets the
 * manager, the plant object list and the inventory that every later call uses. PlantSeed takes one
 * seed and calls AddPlantByName, which spawns the plant objects. RefreshGrowTime, run from Update
 * about every two seconds, scales them by elapsed time and at the end swaps them for the final
 * item. The bed also takes hits, exposes its inventory and builds a save model.
 */
namespace Assets.Scripts.Controllers.World.Farming
{
    using System;
    using System.Collections.Generic;
    using Characters.PlayerControllers;
    using InventoryData;
    using MainManagers;
    using MainManagers.ModelsManager;
    using Models;
    using Models.Interactive.Interfaces;
    using Models.Items;
    using Models.SaveModels;
    using UI.GameUi.GameInventory;
    using UnityEngine;
    using World.Base;

    public class GardenBedController : MonoBehaviour, IBaseInteractive, IHitable, IInventoryThing
    {
        public Inventory MainInventory = new Inventory();

        public PlantModel CurrentPlant;

        public DateTime PlantTime;

        public DateTime FinishGrowTime;

        public List<GameObject> PlantPlaces;

        public GameObject PlantPlaceCentral;

        public bool IsGrowUpFinished;

        public float StrengthPoints;

        /// <summary>
        /// Set to 100 in Init; SetMaxHp writes StrengthPoints rather than this field, so GetMaxHp
        /// keeps returning 100.
        /// </summary>
        private float _maxHp;

        private GameManager _gameManager;

        /// <summary>
        /// Plant objects spawned for the current plant, scaled on each refresh and destroyed at
        /// harvest.
        /// </summary>
        private List<GameObject> _plantsGameObjects;

        /// <summary>
        /// Seconds left until the next refresh; it starts at 0, so the first Update refreshes at
        /// once.
        /// </summary>
        private float _updateTimer;

        public bool OneTimeUse { get; set; }

        public GameObject MainGameObject { get; set; }

        public int GlobalId { get; set; }

        public string BaseItemName { get; set; }

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
            _plantsGameObjects = new List<GameObject>();
            MainGameObject = gameObject;
            MainInventory.Init(1);
            _maxHp = 100;
            StrengthPoints = _maxHp;
            Debug.LogWarning("Placed");
        }

        /// <summary>
        /// plantName must be a key of ModelsData.PlantTemplates, or the dictionary lookup throws.
        /// Example: planting at 10:00 with HoursToGrow 3 sets FinishGrowTime to 13:00, though
        /// RefreshGrowTime works from PlantTime instead.
        /// </summary>
        public void AddPlantByName(string plantName, DateTime plantTime)
        {
            PlantTime = plantTime;
            var farmManager = _gameManager.LevelManager.FarmingManager;
            var plant = farmManager.GetPlantByName(plantName);
            var plantModel = ModelsData.PlantTemplates[plantName];
            FinishGrowTime = PlantTime.AddHours(plantModel.HoursToGrow);
            CurrentPlant = plantModel;

            // A single plant goes at the central place; otherwise one copy is spawned under each
            // entry of PlantPlaces.
            if (plantModel.IsSingle)
            {
                var p = Instantiate(plant);
                p.transform.parent = PlantPlaceCentral.transform;
                p.transform.localPosition = Vector3.zero;
                p.transform.localScale = Vector3.one;
                _plantsGameObjects.Add(p);
            }
            else
            {
                foreach (var plantPlace in PlantPlaces)
                {
                    var p = Instantiate(plant);
                    p.transform.parent = plantPlace.transform;
                    p.transform.localPosition = Vector3.zero;
                    p.transform.localScale = Vector3.one;
                    _plantsGameObjects.Add(p);
                }
            }

            // Refreshing now replaces the Vector3.one scale set above with the scale for the
            // elapsed time.
            RefreshGrowTime();
        }

        /// <summary>
        /// coeff is the elapsed fraction of the grow time. Example: HoursToGrow 2 with 30 minutes
        /// elapsed gives 30 / 120 = 0.25, so the scale is StartSize plus a quarter of the way to
        /// EndSize.
        /// </summary>
        public void RefreshGrowTime()
        {
            if (CurrentPlant == null) return;
            // Elapsed time comes from the wall clock, so growth does not depend on how often this
            // runs.
            var diffTime = DateTime.Now.Subtract(PlantTime);
            var coeff = (float) (diffTime.TotalMinutes / (CurrentPlant.HoursToGrow * 60));
            if (coeff <= 1)
            {
                var delta = CurrentPlant.StartSize + (CurrentPlant.EndSize - CurrentPlant.StartSize) * coeff;
                foreach (var plant in _plantsGameObjects) plant.transform.localScale = delta;
                // A plant still growing clears the finished flag left by an earlier harvest.
                if (IsGrowUpFinished) IsGrowUpFinished = false;
            }
            else if (!IsGrowUpFinished && MainInventory.Slots[0].PlacedItem == null)
            {
                // Reached once over 100% of the time has passed: it counts one farmed harvest and
                // builds the final item stack, then removes the plant objects.
                _gameManager.LevelManager.Player.PlayerStatsController.Ratings.PlayerFarmed++;
                var holder = FactoryManager.ItemHolderFactory.GetItem(CurrentPlant.FinalItemName,
                    CurrentPlant.FinalItemAmount);
                foreach (var plant in _plantsGameObjects) Destroy(plant);

                _plantsGameObjects.Clear();
                CurrentPlant = null;
                // A finished plant waits until the slot is emptied, so seeds left in it are kept.
                MainInventory.Slots[0].PlacedItem = holder;
                MainInventory.ChangedAndNeedsRefresh = true;
                CurrentPlant = null;
                // Stays true until a newly planted seed's first refresh takes the growing branch;
                // GardenBedPanel reads it to decide whether to hide the Plant button.
                IsGrowUpFinished = true;
            }
        }

        /// <summary>
        /// Opens the player panel with this bed under "garden_bed_panel" and flags the inventory
        /// for a redraw. It always returns true.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            var playerView = _gameManager.LevelManager.Player;
            playerView.PlayerUiController.GameScreenView.PlayerPanel.ShowWithParams(
                new Dictionary<string, object>()
                {
                    {"garden_bed_panel", this},
                });
            MainInventory.ChangedAndNeedsRefresh = true;
            return true;
        }

        /// <summary>
        /// Plants only when the first slot holds a seed stack with at least one seed. Example: 3
        /// seeds leave 2, while a single seed empties the slot.
        /// </summary>
        public void PlantSeed()
        {
            var slot = MainInventory.Slots[0];
            if (slot.PlacedItem != null && slot.PlacedItem.Item is ItemSeed &&
                slot.PlacedItem.Amount > 0)
            {
                var seed = slot.PlacedItem.Item as ItemSeed;
                AddPlantByName(seed.BasePlant, DateTime.Now);
                slot.PlacedItem.Amount -= 1;
                if (slot.PlacedItem.Amount <= 0) MainInventory.Slots[0].PlacedItem = null;
                MainInventory.ChangedAndNeedsRefresh = true;
            }
        }

        /// <summary>
        /// Always false.
        /// </summary>
        public bool IsUsing()
        {
            return false;
        }

        /// <summary>
        /// Throttles RefreshGrowTime to once per 2 seconds of game time.
        /// </summary>
        private void Update()
        {
            _updateTimer -= Time.deltaTime;
            if (_updateTimer <= 0)
            {
                _updateTimer = 2f;
                RefreshGrowTime();
            }
        }

        /// <summary>
        /// Subtracts the item's full DamagePoints. Example: from 100, hits of 40 leave 60 and then
        /// 20, and the third hit reaches -20 and destroys the bed.
        /// </summary>
        public void Hit(ItemBase item, float damageCoeff)
        {
            StrengthPoints -= item.DamagePoints;
            if (StrengthPoints <= 0) SelfDestroy();
        }

        public MaterialType GetMaterialType()
        {
            return MaterialType.Meat;
        }

        public float GetHp()
        {
            return StrengthPoints;
        }

        public bool NeedShowDamage()
        {
            return true;
        }

        /// <summary>
        /// Sets current strength only.
        /// </summary>
        public void SetMaxHp(float newHp)
        {
            StrengthPoints = newHp;
        }

        public float GetMaxHp()
        {
            return _maxHp;
        }

        public List<Inventory> GetInventoryList()
        {
            var inventories = new List<Inventory>();
            inventories.Add(MainInventory);
            return inventories;
        }

        /// <summary>
        /// A null or empty list keeps the current inventory.
        /// </summary>
        public void SetInventoryList(List<Inventory> inventoryList)
        {
            if (inventoryList != null && inventoryList.Count > 0)
                MainInventory = inventoryList[0];
        }

        /// <summary>
        /// Unregisters from the farming manager before the GameObject is destroyed.
        /// </summary>
        private void SelfDestroy()
        {
            _gameManager.LevelManager.FarmingManager.RemoveGardenBed(this);
            Destroy(gameObject);
        }

        public GardenBedSaveModel GetModel()
        {
            var tr = transform;
            var model = new GardenBedSaveModel();
            // An empty string marks a bed with no plant; StartTime lets growth be recomputed from
            // the clock.
            model.CurrentPlant = CurrentPlant == null ? string.Empty : CurrentPlant.PlantName;
            model.StartTime = PlantTime;
            model.BaseItemName = BaseItemName;
            model.Position = tr.position;
            model.Rotation = tr.localEulerAngles;
            model.InventoryList = new InventoryBaseListSaveModel(GetInventoryList());
            return model;
        }
    }
}
