/*
 * Describes an item that is placed on the ground and converts what is put into it, loaded from
 * JSON. GetModel fills the shared item fields plus the template prefab used for placement, then
 * reads how many input and output inventory slots it has. The constructor assigns the Common craft
 * category and relies on the parameterless ItemGroundPlaced constructor.
 */
using Assets.Scripts.Tools;
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.Items
{
    /// <summary>
    /// Печка измельчитель
    /// </summary>
    public class ItemConvertor : ItemGroundPlaced
    {
        /// <summary>
        /// Slot counts for the input and output inventories; both default to 0 when the JSON leaves
        /// them out.
        /// </summary>
        public int InventoryInputSlots;
        public int InventoryOutputSlots;

        public ItemConvertor()
        {
            CraftCategory = CraftCategory.Common;
        }

        public static ItemConvertor GetModel(JSONObject jsonObj)
        {
            var modelToReturn = new ItemConvertor();

            modelToReturn.Names = MyJsonHelper.GetListStringField(jsonObj, "names");

            modelToReturn.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
            modelToReturn.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
            modelToReturn.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
            // Template prefab is read here in addition to the normal prefab; it is the one shown
            // while choosing a placement spot.
            modelToReturn.TemplatePrefab = MyJsonHelper.GetStringField(jsonObj, "template_prefab", string.Empty);
            var localizedtype = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            // Keeps the inherited LocalizedType unless the JSON supplies a non-empty one.
            if (!string.IsNullOrEmpty(localizedtype))
                modelToReturn.LocalizedType = localizedtype;

            modelToReturn.ShopPrice = new LockedInt();
            modelToReturn.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
            modelToReturn.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0f);
            modelToReturn.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0f);
            modelToReturn.MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0f);
            modelToReturn.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench", false);
            // Recipe maps ingredient names to required amounts.
            modelToReturn.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");

            modelToReturn.InventoryInputSlots = MyJsonHelper.GetIntField(jsonObj, "inventory_input_slots", 0);
            modelToReturn.InventoryOutputSlots = MyJsonHelper.GetIntField(jsonObj, "inventory_output_slots", 0);
            return modelToReturn;
        }
    }
}
