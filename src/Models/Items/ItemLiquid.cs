/*
 * Describes a liquid item loaded from JSON. GetModel fills the name, icon, type, price, crafting
 * values and recipe. Unlike the other item kinds, it reads no prefab, and the constructor leaves
 * the craft category at whatever ItemBase sets.
 */
using Assets.Scripts.Tools;
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.Items
{
    /// <summary>
    /// Жидкость
    /// </summary>
    public class ItemLiquid : ItemBase
    {
        /// <summary>
        /// Passes null to ItemBase and sets nothing else.
        /// </summary>
        public ItemLiquid() : base(null)
        {
        }

        public static ItemLiquid GetModel(JSONObject jsonObj)
        {
            var modelToReturn = new ItemLiquid();

            modelToReturn.Names = MyJsonHelper.GetListStringField(jsonObj, "names");

            modelToReturn.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
            modelToReturn.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
            // Keeps the inherited LocalizedType when the JSON value is empty or absent.
            var localizedtype = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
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
            return modelToReturn;
        }
    }
}
