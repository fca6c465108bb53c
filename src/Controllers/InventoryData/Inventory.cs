/*
 * Keeps a fixed set of slots, each with at most one item stack, and adds, counts and takes out
 * items. Adding tops up stacks whose names include the item's first name, then uses the first
 * empty slots. Taking out walks the slots in order, emptying or trimming stacks. Each successful
 * add sets ChangedAndNeedsRefresh and raises OnChange, plus OnItemAdded when PlayerInventory is
 * set. Before Init, MaxSlotsAmount is 0 and there are no slots, so every add fails.
 */
using Assets.Scripts.Controllers.World.Base;
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI;
using Assets.Scripts.Models.SaveModels;

namespace Assets.Scripts.Controllers.InventoryData
{
    public class Inventory
    {
        /// <summary>
        /// Set only by Init; the empty-slot searches and Remove scan indices below it, while the
        /// counts and Clear walk the whole Slots list.
        /// </summary>
        public int MaxSlotsAmount { get; private set; }
        /// <summary>
        /// Set to true by successful adds and never cleared in this class.
        /// </summary>
        public bool ChangedAndNeedsRefresh { get; set; }
        public bool PlayerInventory { get; set; }

        public Action OnChange;
        /// <summary>
        /// Receives the added item's first name and the amount added in that step.
        /// </summary>
        public Action<string, int> OnItemAdded;

        public List<InventorySlot> Slots = new List<InventorySlot>();

        public void Init(int slotsAmount = 1)
        {
            MaxSlotsAmount = slotsAmount;
            for (int i = 0; i < MaxSlotsAmount; i++)
                Slots.Add(new InventorySlot(this));
        }

        /// <summary>
        /// Returns false on null, or when no stack can take the whole amount and no slot is empty;
        /// the amount is never split. With MaxInSlot 20 and a stack of 15, adding 5 merges into a
        /// stack of 20 and the passed holder is not stored. Adding 6 skips that stack and places
        /// the holder itself in the first empty slot.
        /// </summary>
        public bool Add(ItemHolder item)
        {
            if (item == null)
            {
                Debug.LogError("ItemHolder is null");
                return false;
            }

            var success = false;
            if (item.Item.IsStackable)
            {
                foreach (var inventorySlot in Slots)
                {
                    // A slot matches when its item's names include the new item's first name and
                    // the sum stays within that item's MaxInSlot.
                    if (inventorySlot.PlacedItem != null && inventorySlot.PlacedItem.Item.Names.Contains(item.Item.Names[0]) &&
                        inventorySlot.PlacedItem.Amount + item.Amount <= inventorySlot.PlacedItem.Item.MaxInSlot)
                    {
                        inventorySlot.PlacedItem.Amount += item.Amount;
                        success = true;
                        break;
                    }
                }
            }

            if (!success)
            {
                for (var i = 0; i < MaxSlotsAmount; i++)
                {
                    if (Slots[i].PlacedItem == null)
                    {
                        Slots[i].PlacedItem = item;
                        success = true;
                        break;
                    }
                }

                if (!success)
                    return false;
            }

            ChangedAndNeedsRefresh = true;
            OnChange?.Invoke();
            if (PlayerInventory)
                OnItemAdded?.Invoke(item.Item.Names[0], item.Amount);

            return true;
        }

        /// <summary>
        /// Clears only the first slot whose holder equals item and returns true; returns false when
        /// none does.
        /// </summary>
        public bool Remove(ItemHolder item)
        {
            for (var i = 0; i < MaxSlotsAmount; i++)
            {
                if (Slots[i].PlacedItem == item)
                {
                    Slots[i].PlacedItem = null;

                    OnChange?.Invoke();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns how many units could not be placed. Stackable items first top up matching stacks
        /// in slot order, and the rest go into new slots. With MaxInSlot 10, a stack of 7 and 25 to
        /// add, 3 top up that stack and the other 22 become a stack of 2 and two stacks of 10.
        /// Non-stackable items take one slot per unit.
        /// </summary>
        public int AddItemsPack(ItemBase item, int amount = 1)
        {
            if (item.IsStackable)
            {
                var startAmount = amount;
                foreach (var inventorySlot in Slots)
                {
                    // The amount > 0 test stops further top-ups once everything is placed.
                    if (inventorySlot.PlacedItem != null && inventorySlot.PlacedItem.Item.Names.Contains(item.Names[0]) && amount > 0)
                    {
                        if (inventorySlot.PlacedItem.Amount + amount <= item.MaxInSlot)
                        {
                            inventorySlot.PlacedItem.Amount += amount;
                            amount = 0;
                        }
                        else
                        {
                            // Fills this stack to MaxInSlot and carries the rest on to the next
                            // matching slot.
                            var freeAmount = item.MaxInSlot - inventorySlot.PlacedItem.Amount;
                            inventorySlot.PlacedItem.Amount += freeAmount;
                            amount -= freeAmount;
                        }
                    }
                }

                // OnItemAdded reports only the topped-up total here; each new stack reports its
                // own amount through CreateItem.
                var toppedUp = startAmount - amount;
                if (toppedUp > 0)
                {
                    ChangedAndNeedsRefresh = true;
                    OnChange?.Invoke();
                    if (PlayerInventory)
                        OnItemAdded?.Invoke(item.Names[0], toppedUp);
                }

                if (amount > 0)
                {
                    // The remainder stack is created first, then the full stacks; a failed
                    // CreateItem leaves its share in amount, so the return value counts it.
                    var mod = amount % item.MaxInSlot;
                    var iterations = 0;
                    if (mod == 0)
                    {
                        iterations = amount / item.MaxInSlot;
                    }
                    else
                    {
                        iterations = (amount - mod) / item.MaxInSlot;
                        var created = CreateItem(item, mod);
                        if (created)
                            amount -= mod;
                    }

                    for (var i = 0; i < iterations; i++)
                    {
                        var created = CreateItem(item, item.MaxInSlot);
                        if (created)
                            amount -= item.MaxInSlot;
                    }

                }
            }
            else
            {
                // Loops over a copy because amount is decremented for each placed unit.
                int amountCopy = amount;
                for (int i = 0; i < amountCopy; i++)
                {
                    var created = CreateItem(item);
                    if (created)
                        amount--;
                }
            }

            return amount;
        }

        /// <summary>
        /// Puts a new holder with the given amount and ammoAmount in the first empty slot; returns
        /// false when no slot is empty.
        /// </summary>
        public bool CreateItem(ItemBase item, int amount = 1, int ammoAmount = 0)
        {
            var success = false;
            for (var i = 0; i < MaxSlotsAmount; i++)
            {
                if (Slots[i].PlacedItem == null)
                {
                    Slots[i].PlacedItem = new ItemHolder(item, amount, ammoAmount);
                    OnChange?.Invoke();

                    if (PlayerInventory)
                        OnItemAdded?.Invoke(item.Names[0], amount);

                    success = true;
                    ChangedAndNeedsRefresh = true;
                    break;
                }
            }

            return success;
        }

        /// <summary>
        /// Counts only items whose runtime type equals type exactly, so subclasses are not
        /// included.
        /// </summary>
        public int GetAmountResourceByType(Type type)
        {
            var ans = 0;
            foreach (var inventorySlot in Slots)
                if (inventorySlot.PlacedItem != null && inventorySlot.PlacedItem.Item.GetType() == type)
                    ans += inventorySlot.PlacedItem.Amount;

            return ans;
        }

        public int GetAmountResourceByName(string name)
        {
            var ans = 0;
            foreach (var inventorySlot in Slots)
                if (inventorySlot.PlacedItem != null && inventorySlot.PlacedItem.Item.Names.Contains(name))
                    ans += inventorySlot.PlacedItem.Amount;

            return ans;
        }

        /// <summary>
        /// All or nothing: when the total across stacks is short, returns false and changes
        /// nothing. Otherwise it empties stacks in slot order and trims the last one, so stacks of
        /// 4 and 10 minus 6 leave an empty slot and a stack of 8.
        /// </summary>
        public bool RemoveAmountResourceByName(string name, int amount)
        {
            if (GetAmountResourceByName(name) < amount)
                return false;

            foreach (var inventorySlot in Slots)
            {
                if (inventorySlot.PlacedItem != null && inventorySlot.PlacedItem.Item.Names.Contains(name))
                {
                    if (amount >= inventorySlot.PlacedItem.Amount)
                    {
                        amount -= inventorySlot.PlacedItem.Amount;
                        inventorySlot.PlacedItem = null;
                    }
                    else
                    {
                        inventorySlot.PlacedItem.Amount -= amount;
                        amount = 0;
                    }
                }

                if (amount <= 0)
                    return true;
            }
            return true;
        }

        public int GetAmountResource(ItemBase item)
        {
            var ans = 0;
            foreach (var inventorySlot in Slots)
                if (inventorySlot.PlacedItem != null && inventorySlot.PlacedItem.Item.Names.Contains(item.Names[0]))
                    ans += inventorySlot.PlacedItem.Amount;

            return ans;
        }

        public int GetFreeSlotsAmount()
        {
            var ans = 0;
            foreach (var inventorySlot in Slots)
                if (inventorySlot.PlacedItem == null)
                    ans++;

            return ans;
        }

        /// <summary>
        /// Takes whatever is there without a prior check and returns the shortfall; holding 5 and
        /// asking for 8 empties those stacks and returns 3.
        /// </summary>
        public int RemoveAmountResourceAndReturnNotRemovedAmount(ItemBase item, int amount)
        {
            foreach (var inventorySlot in Slots)
            {
                if (inventorySlot.PlacedItem != null && inventorySlot.PlacedItem.Item.Names.Contains(item.Names[0]))
                {
                    if (amount >= inventorySlot.PlacedItem.Amount)
                    {
                        amount -= inventorySlot.PlacedItem.Amount;
                        inventorySlot.PlacedItem = null;
                    }
                    else
                    {
                        inventorySlot.PlacedItem.Amount -= amount;
                        amount = 0;
                    }
                }
            }

            return amount;
        }

        /// <summary>
        /// Returns the first single stack holding at least amount; units spread over several stacks
        /// are not added up, so this can return null even when the total is enough.
        /// </summary>
        public ItemHolder GetItemHolderByItemName(string itemName, int amount = 1)
        {
            foreach (InventorySlot slot in Slots)
                if (slot.PlacedItem != null && slot.PlacedItem.Item.Names.Contains(itemName) && slot.PlacedItem.Amount >= amount)
                    return slot.PlacedItem;

            return null;
        }

        /// <summary>
        /// Ceiling of itemAmount over MaxInSlot, ignoring current contents: 25 with MaxInSlot 10
        /// gives mod 5 and 2 full stacks, plus 1 for the remainder, so 3 slots.
        /// </summary>
        public static int GetEmptySlotsAmountToPlaceItems(ItemBase item, int itemAmount)
        {
            var mod = itemAmount % item.MaxInSlot;
            var iterations = (itemAmount - mod) / item.MaxInSlot;
            if (mod > 0)
                iterations++;
            return iterations;
        }

        /// <summary>
        /// Sums the free capacity of matching stacks and returns as soon as the sum reaches amount,
        /// so the result is the full free capacity only when it is below amount.
        /// </summary>
        public int AmountCanBePlacedInExistingItemHolders(ItemBase item, int amount)
        {
            var ans = 0;
            foreach (var inventorySlot in Slots)
            {
                if (inventorySlot.PlacedItem != null && inventorySlot.PlacedItem.Item.Names.Contains(item.Names[0]))
                {
                    ans += inventorySlot.PlacedItem.GetFreeItemCapacity(item);
                    if (ans >= amount)
                        return ans;
                }
            }

            return ans;
        }
        public virtual void Clear()
        {
            for (var i = 0; i < Slots.Count; i++)
                Slots[i].PlacedItem = null;
        }

        public InventorySaveModel GetInventoryBaseSaveModel()
        {
            var ans = new InventorySaveModel();
            ans.SlotAmount = MaxSlotsAmount;
            foreach (InventorySlot slot in Slots)
                ans.Slots.Add(slot.GetModel());

            return ans;
        }
    }
}
