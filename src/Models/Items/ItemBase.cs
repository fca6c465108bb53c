/*
 * Base description of an item type: naming, icons, prefabs, stacking and usage flags, crafting
 * data and shop price, all with protected setters so only this class and its subclasses fill them.
 * The constructor sets only defaults: not stackable, consumable, breakable, usable underwater or
 * selectable, one per slot, zero condition points, common type and a default spawn prefab. The
 * JSON argument is not read here.
 */
using System.Collections.Generic;
using Assets.Scripts.Tools.LockedData;
using UnityEngine;

namespace Assets.Scripts.Models.Items
{
    public class ItemBase
    {
        public ItemBase(JSONObject jsonObj = null)
        {
            LocalizedType = "common";
            DefaultSpawnPrefab = "default_world_item_prefab";
            IsStackable = false;
            IsConsumable = false;
            IsBreakable = false;
            IsUsedUnderwater = false;
            IsSelectable = false;
            MaxInSlot = 1;
            MaxConditionPoints = 0;
        }

        /// <summary>
        /// Names, Recipe and LeaveAfterUse are not created in the constructor and stay null until
        /// set.
        /// </summary>
        public List<string> Names { get; protected set; }

        public string LocalizedName { get; protected set; }

        public string LocalizedType { get; protected set; }

        public string Description { get; protected set; }

        public string Icon { get; protected set; }

        public string CategoryIcon { get; protected set; }

        public string DefaultSpawnPrefab { get; protected set; }

        public string Prefab { get; protected set; }

        public bool IsStackable { get; protected set; }

        public bool IsConsumable { get; protected set; }

        public bool IsBreakable { get; protected set; }

        public bool IsUsedUnderwater { get; protected set; }

        public bool IsSelectable { get; protected set; }

        public float MaxConditionPoints { get; protected set; }

        public int MaxInSlot { get; protected set; }

        public float DamagePoints { get; protected set; }

        public ItemCategory ItemCategory { get; protected set; }

        public CraftCategory CraftCategory { get; protected set; }

        /// <summary>
        /// The price is held as a LockedInt, so the stored text is offset and is decoded on each
        /// read.
        /// </summary>
        public LockedInt ShopPrice { get; protected set; }

        public float CraftTime { get; protected set; }

        public float CraftPointsToLearn { get; protected set; }

        public bool NeedWorkbench { get; protected set; }

        public Dictionary<string, int> Recipe { get; protected set; }

        public Dictionary<string, int> LeaveAfterUse { get; protected set; }

        public bool IsPackage { get; protected set; }
    }
}
