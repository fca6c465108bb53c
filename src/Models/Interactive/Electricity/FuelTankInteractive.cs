/*
 * Runs a fuel tank whose source inventory holds fuel cells for its electrical control unit and
 * whose destination inventory collects empty cells. Init must run first: it creates both
 * inventories, resolves the fuel cell item, sets capacity and adds the tank to the
 * ElectricityManager that SetModel later uses. SetModel restores from a save by linking to a unit
 * by id and replacing the inventories. Use opens FuelTankPanel, which calls OnEcuChanged when the
 * player picks another unit.
 */
namespace Assets.Scripts.Models.Interactive.Electricity
{
    using System.Collections.Generic;
    using Controllers;
    using Controllers.InventoryData;
    using Controllers.World.Base;
    using Controllers.World.Technics;
    using ControlUnit;
    using Interfaces;
    using Items;
    using SaveModels;
    using SaveModels.NewSaveSystem;
    using SaveModels.NewSaveSystem.Electricity;
    using UI.GameUi.Electricity;
    using UnityEngine;

    public class FuelTankInteractive : BaseSceneObject, IInventoryThing, IBaseInteractive
    {
        public ElectricalControlUnitInteractive ParentEcu;
        
        /// <summary>
        /// Cells per slot times source slots; for example MaxInSlot 10 and one slot gives 10.
        /// </summary>
        public float MaxFuelAmount;

        public Inventory SourceInventory;

        public Inventory DestinationInventory;

        private GameManager _gameManager;

        private bool _isInitialized;

        private FuelTankPanel _panel;

        public bool OneTimeUse { get; set; }

        private ItemResource _fuelCellItem;

        /// <summary>
        /// The number of fuel cells in the source inventory, which is also the amount saved.
        /// </summary>
        public int CurrentFuelCellsAmount => SourceInventory.GetAmountResource(_fuelCellItem);
        
        public ElectricityManager ElectricityManager { get; private set; }

        public ItemConstructionCustom Item { get; private set; }

        public GameObject MainGameObject { get; set; }

        public int GlobalId { get; set; }

        public override BaseSceneSaveModel GetModel()
        {
            var saveModel = new FuelTankSaveModel();
            saveModel.CurrentFuelAmount = CurrentFuelCellsAmount;
            // "none" marks a tank with no unit, and SetModel checks for it.
            saveModel.EcuId = ParentEcu != null ? ParentEcu.Id : "none";
            saveModel.InventorySaveModel = new InventoryBaseListSaveModel(GetInventoryList());
            return saveModel;
        }

        public override void SetModel(BaseSceneSaveModel saveModel)
        {
            var model = (FuelTankSaveModel) saveModel;
            // For any other id the tank asks the matching unit to add it; an id with no unit
            // leaves ParentEcu as it was.
            if (model.EcuId == "none")
            {
                ParentEcu = null;
            }
            else
            {
                var ecu = ElectricityManager.GetEcuById(model.EcuId);
                if (ecu != null)
                {
                    ecu.AddFuelTank(this);
                }
            }

            // Rebuilt inventories arrive in saved order, source first and destination second.
            if (model.InventorySaveModel != null)
            {
                var inventories = new List<Inventory>();
                foreach (var saveModelInventory in model.InventorySaveModel.InventoryList)
                    inventories.Add(saveModelInventory.BuildInventoryBase());

                SetInventoryList(inventories);
            }
        }

        public void Init(GameManager gameManager, ItemConstructionCustom item)
        {
            _gameManager = gameManager;
            ElectricityManager = gameManager.LevelManager.ElectricityManager;
            MainGameObject = gameObject;
            SourceInventory = new Inventory();
            DestinationInventory = new Inventory();
            SourceInventory.Init(1);
            DestinationInventory.Init(1);
            Item = item;
            _fuelCellItem = FactoryManager.ItemBasePool.GetItem("fuel_cell") as ItemResource;
            // The as-cast yields null if the pool item is not an ItemResource, and then
            // MaxFuelAmount is left unchanged.
            if (_fuelCellItem != null) MaxFuelAmount = _fuelCellItem.MaxInSlot * SourceInventory.MaxSlotsAmount;
            ElectricityManager.FuelTanks.Add(this);
            _isInitialized = true;
        }

        public List<Inventory> GetInventoryList()
        {
            var inventories = new List<Inventory>();
            inventories.Add(SourceInventory);
            inventories.Add(DestinationInventory);
            return inventories;
        }

        /// <summary>
        /// A non-empty list must hold the source then the destination, the order GetInventoryList
        /// writes.
        /// </summary>
        public void SetInventoryList(List<Inventory> inventoryList)
        {
            if (inventoryList != null && inventoryList.Count > 0)
            {
                SourceInventory = inventoryList[0];
                DestinationInventory = inventoryList[1];
            }
        }

        public bool TryGetFuelCells(int neededFuelCells = 1)
        {
            // The requested cells come out of the source inventory. One empty cell then goes into
            // the destination inventory.
            if (SourceInventory.RemoveAmountResourceByName(_fuelCellItem.Names[0], neededFuelCells))
            {
                DestinationInventory.Add(new ItemHolder(FactoryManager.ItemBasePool.GetItem("empty_fuel_cell"), 1));
                return true;
            }

            // When the source removal reports failure, no empty cell is added.
            return false;
        }

        public bool Use(Controllers.Characters.PlayerControllers.PlayerViewController pvc = null)
        {
            var playerView = _gameManager.LevelManager.Player;
            // The panel reference is kept from the returned panel, cast to FuelTankPanel.
            _panel =
                playerView.PlayerUiController.GameScreenView.PlayerPanel.ShowWithParams(new Dictionary<string, object>
                {
                    {"fuel_tank_panel", "FuelTankPanel"},
                    {"model", this}
                }) as FuelTankPanel;
            return true;
        }

        /// <summary>
        /// A null unit is ignored. Otherwise the tank leaves its old unit before joining the new
        /// one, so it is registered with one unit at a time.
        /// </summary>
        public void OnEcuChanged(ElectricalControlUnitInteractive newEcu)
        {
            if (newEcu != null)
            {
                if (ParentEcu != null)
                {
                    ParentEcu.RemoveFuelTank(this);
                }

                ParentEcu = newEcu;
                ParentEcu.AddFuelTank(this);
            }
        }
    }
}
