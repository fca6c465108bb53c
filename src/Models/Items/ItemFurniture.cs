/*
 * Describes furniture placed on the ground, loaded from JSON. GetModel fills the shared item
 * fields and a template prefab for placement. It then reads whether the piece has an inventory and
 * how many slots it offers. The constructor assigns the Decor craft category.
 */
using Assets.Scripts.Tools;
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.Items
{
    /// <summary>
    /// Мебель, кровати, сундуки, ловушки
    /// </summary>
    public class ItemFurniture : ItemGroundPlaced
    {
        /// <summary>
        /// Read independently of InventorySlots, so the JSON can set a slot count while
        /// have_inventory is false, or the reverse.
        /// </summary>
        public bool HaveInventory;
        public int InventorySlots;

        public ItemFurniture()
        {
            CraftCategory = CraftCategory.Decor;
        }

        public static ItemFurniture GetModel(JSONObject jsonObj)
        {
            var modelToReturn = new ItemFurniture();

            modelToReturn.Names = MyJsonHelper.GetListStringField(jsonObj, "names");

            modelToReturn.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
            modelToReturn.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
            modelToReturn.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
            // Template prefab is separate from the placed prefab and is used while the placement
            // spot is chosen.
            modelToReturn.TemplatePrefab = MyJsonHelper.GetStringField(jsonObj, "template_prefab", string.Empty);
            var localizedtype = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            // LocalizedType is only overwritten by a non-empty JSON value.
            if (!string.IsNullOrEmpty(localizedtype))
                modelToReturn.LocalizedType = localizedtype;

            modelToReturn.ShopPrice = new LockedInt();
            modelToReturn.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
            modelToReturn.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0f);
            modelToReturn.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0f);
            modelToReturn.MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0f);
            modelToReturn.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench", false);
            modelToReturn.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");

            // Both inventory fields fall back to false and 0 when missing.
            modelToReturn.HaveInventory = MyJsonHelper.GetBoolField(jsonObj, "have_inventory", false);
            modelToReturn.InventorySlots = MyJsonHelper.GetIntField(jsonObj, "inventory_slots", 0);
            return modelToReturn;
        }
    }
}
