/*
 * Groups the player's items into three fixed-size inventories (20 bag slots, 4 equipment slots, 5
 * quick slots) and routes each request across them. Init must run first, because every other
 * member reads the inventories it creates. Counting sums all three. Adding tries the bag first and
 * overflows into the quick slots. Removal drains the bag, then the quick slots, then equipment.
 * Lookup by name searches the bag, then the quick slots. GetModel packs the three inventory save
 * models into one.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.SaveModels;

namespace Assets.Scripts.Controllers.InventoryData {
    public class PlayerInventory {
        public Inventory BagInventory;
        public Inventory EquipmentInventory;
        public Inventory QuickSlots;
        
        /// <summary>
        /// These slot counts are passed to Inventory.Init, so changing one changes the capacity
        /// that IsEnoughPlaceForItems sees through GetFreeSlotsAmount.
        /// </summary>
        public const int BAG_SLOTS_AMOUNT = 20;
        public const int EQUIPMENT_SLOTS_AMOUNT = 4;
        public const int QUICK_SLOTS_AMOUNT = 5;
        
        public void Init() {
            BagInventory = new Inventory();
            BagInventory.Init(BAG_SLOTS_AMOUNT);
            EquipmentInventory = new Inventory();
            EquipmentInventory.Init(EQUIPMENT_SLOTS_AMOUNT);
            QuickSlots = new Inventory();
            QuickSlots.Init(QUICK_SLOTS_AMOUNT);
        }

        public void EquipItem(int slotId, ItemHolder itemHolder) {
            
        }
        
        /// <summary>
        /// Counts include equipment; adding below only touches the bag and quick slots.
        /// </summary>
        public int GetAmountResourceByType(Type type) {
            int playersResourceAmount = 0;

            playersResourceAmount += BagInventory.GetAmountResourceByType(type);
            playersResourceAmount += EquipmentInventory.GetAmountResourceByType(type);
            playersResourceAmount += QuickSlots.GetAmountResourceByType(type);

            return playersResourceAmount;
        }

        public int GetAmountResourceByName(string name) {
            int resourceAmount = 0;

            resourceAmount += BagInventory.GetAmountResourceByName(name);
            resourceAmount += EquipmentInventory.GetAmountResourceByName(name);
            resourceAmount += QuickSlots.GetAmountResourceByName(name);

            return resourceAmount;
        }

        public int GetAmountResource(ItemBase item) {
            int resourceAmount = 0;

            resourceAmount += BagInventory.GetAmountResource(item);
            resourceAmount += EquipmentInventory.GetAmountResource(item);
            resourceAmount += QuickSlots.GetAmountResource(item);

            return resourceAmount;
        }

        /// <summary>
        /// Returns true if the bag took the holder; otherwise the quick slots are tried and their
        /// result is returned, so false means neither accepted it. Equipment slots are never filled
        /// here.
        /// </summary>
        public bool AddItem(ItemHolder itemHolder) {
            var addResult = BagInventory.Add(itemHolder);

            if (!addResult) {
                addResult = QuickSlots.Add(itemHolder);   
            }

            return addResult;
        }
            
        /// <summary>
        /// Builds the holder through the factory from the name and amount, and discards the success
        /// flag.
        /// </summary>
        public void AddItem(string itemName, int amount) => AddItem(FactoryManager.ItemHolderFactory.GetItem(itemName, amount));

        /// <summary>
        /// Capacity is checked before anything is added, so either the whole pack is placed or
        /// nothing is. For each entry, whatever the bag could not take comes back as rest and is
        /// given to the quick slots.
        /// </summary>
        public bool AddItemsPack(Dictionary<ItemBase, int> itemsDict) {
            if (IsEnoughPlaceForItems(itemsDict)) {
                foreach (var item in itemsDict) {
                    int rest = BagInventory.AddItemsPack(item.Key, item.Value);
                    if (rest > 0)
                        QuickSlots.AddItemsPack(item.Key, rest);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Estimates, without changing anything, whether the bag and quick slots together can hold
        /// the pack. It starts from their combined free slot count. For each entry it subtracts the
        /// empty slots still needed after stackable items have topped up existing stacks;
        /// non-stackable items skip that step. Example: 3 free bag slots plus 2 free quick slots
        /// gives 5. A stackable entry of 30, where existing stacks take 10, leaves 20; if Inventory
        /// reports 2 slots for those 20, 3 remain.
        /// </summary>
        public bool IsEnoughPlaceForItems(Dictionary<ItemBase, int> itemsDict) {
            int freeSlots = BagInventory.GetFreeSlotsAmount();
            freeSlots += QuickSlots.GetFreeSlotsAmount();

            foreach (var item in itemsDict) {
                var amountToPlace = item.Value;
                if (item.Key.IsStackable) {
                    amountToPlace -= AmountCanBePlacedInExistingItemHolders(item.Key, item.Value);

                    if (amountToPlace > 0) {
                        int emptySlotsAmountToPlaceItem = Inventory.GetEmptySlotsAmountToPlaceItems(item.Key, amountToPlace);
                        freeSlots -= emptySlotsAmountToPlaceItem;
                        // Stops as soon as the running count goes negative, without looking at
                        // later entries.
                        if (freeSlots < 0) return false;
                    }
                } else {
                    int emptySlotsAmountToPlaceItem = Inventory.GetEmptySlotsAmountToPlaceItems(item.Key, amountToPlace);
                    freeSlots -= emptySlotsAmountToPlaceItem;
                    if (freeSlots < 0) return false;
                }
            }

            return freeSlots >= 0;
        }

        /// <summary>
        /// The quick slots are asked only about what the bag could not absorb. Example: 30
        /// requested and bag stacks take 20, so the quick slots are asked about 10.
        /// </summary>
        private int AmountCanBePlacedInExistingItemHolders(ItemBase item, int amount) {
            int amountCanBePlaced = 0;
            amountCanBePlaced += BagInventory.AmountCanBePlacedInExistingItemHolders(item, amount);
            amountCanBePlaced += QuickSlots.AmountCanBePlacedInExistingItemHolders(item, amount - amountCanBePlaced);
            return amountCanBePlaced;
        }

        public void RemoveAmountResourceByName(string itemName, int amount) => RemoveAmountResource(FactoryManager.ItemBasePool.GetItem(itemName), amount);
 
        public void RemoveAmountResource(ItemBase item, int amount) {
            // Removes from the bag first, then from quick slots, and the remainder from
            // equipment, the same places the amounts are counted in.
            amount = BagInventory.RemoveAmountResourceAndReturnNotRemovedAmount(item, amount);
            if (amount > 0)
                amount = QuickSlots.RemoveAmountResourceAndReturnNotRemovedAmount(item, amount);
            if (amount > 0)
                EquipmentInventory.RemoveAmountResourceAndReturnNotRemovedAmount(item, amount);
        }

        /// <summary>
        /// Returns the first match in the bag, or else in the quick slots. Equipment is not
        /// searched, and null comes back when neither has a match.
        /// </summary>
        public ItemHolder GetItemHolderByItemName(string itemName, int amount = 1) {
            var itemHolder = BagInventory.GetItemHolderByItemName(itemName, amount);

            if (itemHolder == null) {
                itemHolder = QuickSlots.GetItemHolderByItemName(itemName, amount);
            }

            return itemHolder;
        }

        public PlayerInventorySaveModel GetModel() {
            var model = new PlayerInventorySaveModel();
            
            model.BagInventorySaveModel = BagInventory.GetInventoryBaseSaveModel();
            
            model.QuickSlotsInventorySaveModel = QuickSlots.GetInventoryBaseSaveModel();
           
            model.EquipmentInventorySaveModel = EquipmentInventory.GetInventoryBaseSaveModel();

            return model;
        }
    }
}
