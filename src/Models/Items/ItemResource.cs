/*
 * Describes raw materials and other crafting or building resources loaded from JSON. GetModel
 * reads the shared item fields, stack settings and a recipe. It also reads an optional
 * "conversion" block that names a converter type and the items it produces. The constructor sets
 * the Resource craft category.
 */
using Assets.Scripts.Tools;
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.Items
{
    /// <summary>
    /// Сырье и другие использующиеся для крафта/строительства ресурсы
    /// </summary>
    public class ItemResource : ItemBase
    {
        public bool IsMining;
        /// <summary>
        /// Null unless the JSON contains a "conversion" object.
        /// </summary>
        public ConversionOfItem Conversion;

        public ItemResource() : base(null)
        {
            CraftCategory = CraftCategory.Resource;
        }

        public static ItemResource GetModel(JSONObject jsonObj)
        {
            var modelToReturn = new ItemResource();

            modelToReturn.Names = MyJsonHelper.GetListStringField(jsonObj, "names");

            modelToReturn.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
            modelToReturn.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
            modelToReturn.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
            var localizedtype = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            // LocalizedType changes only for a non-empty JSON value.
            if (!string.IsNullOrEmpty(localizedtype))
                modelToReturn.LocalizedType = localizedtype;

            modelToReturn.ShopPrice = new LockedInt();
            modelToReturn.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
            modelToReturn.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0f);
            modelToReturn.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0f);
            modelToReturn.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench", false);

            // Resources can stack; MaxInSlot defaults to 0 when absent.
            modelToReturn.IsStackable = MyJsonHelper.GetBoolField(jsonObj, "is_stackable", false);
            modelToReturn.MaxInSlot = MyJsonHelper.GetIntField(jsonObj, "max_in_slot", 0);

            modelToReturn.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");

            // Conversion is created only when the field exists, so readers must allow for null.
            if (jsonObj.HasField("conversion"))
            {
                var convertObj = jsonObj["conversion"];
                modelToReturn.Conversion = new ConversionOfItem();
                modelToReturn.Conversion.ConverterType = MyJsonHelper.GetStringField(convertObj, "converter_type", string.Empty);
                // ConvertResult maps produced item names to amounts.
                modelToReturn.Conversion.ConvertResult = MyJsonHelper.GetDictStringInt(convertObj, "convert_result");
            }

            return modelToReturn;
        }
    }
}
