/*
 * Creates item holders and exposes shared lookup pools. ItemHolderFactory resolves an item by name
 * through ItemBasePool and builds a holder with fresh defaults, or restores one from a save model.
 * FactoryManager keeps one static instance of the factory and of each pool, created on first
 * access. The two template pools also get Init at that point, while the factory and the item pool
 * are used without it.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.BaseBuildings;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.SaveModels;
using UnityEngine;

namespace Assets.Scripts.Models {
    #region ItemHolderFactory
    public class ItemHolderFactory {
        /// <summary>
        /// Returns null and logs an error when the pool has no item for the id.
        /// </summary>
        public ItemHolder GetItem(string itemId, int amount) {
            ItemHolder itemHolder = null;
            ItemBase item = FactoryManager.ItemBasePool.GetItem(itemId);
            if (item != null) itemHolder = CreateItemHolder(item, amount);
            if (itemHolder == null) Debug.LogError("Item not found : "+itemId);
            return itemHolder;
        }

        /// <summary>
        /// Builds a default holder first, then overwrites ammo, condition and fluid with the saved
        /// values. This replaces the full-can volume and maximum condition that CreateItemHolder
        /// set.
        /// </summary>
        public ItemHolder GetItem(ItemHolderSaveModel savedItemHolder) {
            var itemHolder = GetItem(savedItemHolder.ItemName, savedItemHolder.Amount);
            if (itemHolder != null) {
                itemHolder.AmmoAmount = savedItemHolder.AmmoAmount;
                itemHolder.Condition = savedItemHolder.Condition;
                itemHolder.FluidAmount = savedItemHolder.FluidAmount;
            }
            return itemHolder;
        }
        
        /// <summary>
        /// New holders start with full fluid for fluid cans, maximum condition and no ammo. The
        /// constructor's default condition of -1 is always replaced here.
        /// </summary>
        public ItemHolder CreateItemHolder(ItemBase item, int itemAmount) {
            var itemHolder = new ItemHolder(item, itemAmount);
            
            if (item is ItemFluidCan) 
                itemHolder.FluidAmount = ((ItemFluidCan)item).CanVolume;
            itemHolder.Condition = item.MaxConditionPoints;
            itemHolder.AmmoAmount = 0;
            return itemHolder;
        }
    }
    #endregion

    public class FactoryManager : MonoBehaviour {
        private static ItemHolderFactory _itemHolderFactory;
        private static ItemBasePool _itemBasePool;
        private static ResourceProducerTemplatesPool _resourceProducerTemplatesPool;
        private static AnimalTemplatesPool _animalTemplatesPool;
        
        /// <summary>
        /// Static, so callers reach it without an instance of this component; every call returns
        /// the same factory.
        /// </summary>
        public static ItemHolderFactory ItemHolderFactory {
            get {
                if (_itemHolderFactory == null)
                    _itemHolderFactory = new ItemHolderFactory();
                return _itemHolderFactory;
            }
        }

        public static ItemBasePool ItemBasePool {
            get {
                if (_itemBasePool == null) 
                    _itemBasePool = new ItemBasePool();
                return _itemBasePool;
            }
        }

        public static ResourceProducerTemplatesPool ResourceProducerTemplatesPool {
            get {
                if (_resourceProducerTemplatesPool == null) {
                    _resourceProducerTemplatesPool = new ResourceProducerTemplatesPool();
                    _resourceProducerTemplatesPool.Init();
                }

                return _resourceProducerTemplatesPool;
            }
        }

        public static AnimalTemplatesPool AnimalTemplatesPool {
            get {
                if (_animalTemplatesPool == null) {
                    _animalTemplatesPool = new AnimalTemplatesPool();
                    _animalTemplatesPool.Init();
                }

                return _animalTemplatesPool;
            }
        }
    }
}
