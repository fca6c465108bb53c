/*
 * Holds a stack of one item with its per-stack ammo, condition and fluid, and converts it to and
 * from a save model. GetFreeItemCapacity tells inventory code how many more units of an item this
 * slot can take.
 */
using System;
using System.Linq;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.Controllers.MainManagers;

namespace Assets.Scripts.Controllers.World.Base {
    public class ItemHolder {
        private string _amount;
        
        /// <summary>
        /// The amount is stored as text holding the value plus DataManager.RandomInt, and reading
        /// subtracts it again. Example: with RandomInt 7, setting 5 stores "12" and reading gives
        /// 5. An empty store becomes the encoded zero and reads as 0. Reads match writes only while
        /// RandomInt is unchanged.
        /// </summary>
        public int Amount {
            get 
            {
                if (string.IsNullOrEmpty(_amount))
                {
                    _amount = DataManager.RandomInt.ToString();
                    return 0;
                }
                return int.Parse(_amount) - DataManager.RandomInt;
            }
            set => _amount = (value+DataManager.RandomInt).ToString();
        }
        public ItemBase Item { get; protected set; }
        
        public int AmmoAmount;
        public float Condition;
        public float FluidAmount;

        public ItemHolder(ItemBase item, int amount, int ammoAmount = 0, float condition = -1, float fluidAmount = 0) {
            Amount = amount;
            Item = item;
            AmmoAmount = ammoAmount;
            Condition = condition;
            FluidAmount = fluidAmount;
        }

        public ItemHolder(ItemHolderSaveModel saveModel) {
            Amount = saveModel.Amount;
            Item = FactoryManager.ItemBasePool.GetItem(saveModel.ItemName);
            AmmoAmount = saveModel.AmmoAmount;
            Condition = saveModel.Condition;
            FluidAmount = saveModel.FluidAmount;
        }
        /// <summary>
        /// Saves only the first name. Fluid is kept only for fluid cans and condition only for
        /// breakable items; other cases store 0.
        /// </summary>
        public ItemHolderSaveModel GetModel() {
            var model = new ItemHolderSaveModel();
            
            model.ItemName = Item.Names[0];
            model.Amount = Amount;
            model.AmmoAmount = AmmoAmount;
            model.FluidAmount = (Item.ItemCategory == ItemCategory.FluidCans) ? FluidAmount : 0;
            model.Condition = (Item.IsBreakable) ? Condition : 0;

            return model;
        }

        /// <summary>
        /// An empty holder offers a full slot of the checked item. A holder whose names contain the
        /// checked item's first name returns MaxInSlot minus Amount (10 max with 7 held gives 3).
        /// Any other item gets 0.
        /// </summary>
        public int GetFreeItemCapacity(ItemBase itemToCheck) {
            if (Item != null) {
                if (Item.Names.Contains(itemToCheck.Names[0]))
                    return GetRestItemAmount();
                return 0;
            }
            return itemToCheck.MaxInSlot;
        }

        private int GetRestItemAmount() => Item.MaxInSlot - Amount;
    }
}
