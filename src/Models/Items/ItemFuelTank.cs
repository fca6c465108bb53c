/*
 * Builds a fuel tank item definition from a JSON object. The tank is a ground-placed item, and the
 * object also carries its capacity. The constructor sets the Common craft category. The static
 * factory copies the shared item fields and the volume, and a missing scalar key takes the default
 * passed to its helper call.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemFuelTank : ItemGroundPlaced
    {
        public int Volume;      //ёмкость

        public ItemFuelTank()
        {
            CraftCategory = CraftCategory.Common;
        }

        /// <summary>
        /// Hides the base GetModel. Callers holding only the base type will not get Volume read.
        /// </summary>
        public static new ItemFuelTank GetModel(JSONObject jsonObj)
        {
            var model = new ItemFuelTank
            {
                Names = MyJsonHelper.GetListStringField(jsonObj, "names"),
                LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty),
                Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty),
                Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty),
                TemplatePrefab = MyJsonHelper.GetStringField(jsonObj, "template_prefab", string.Empty),
                ShopPrice = new Tools.LockedData.LockedInt(),
                CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0f),
                CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0f),
                MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0f),
                NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench", false),

                Volume = MyJsonHelper.GetIntField(jsonObj, "volume", 0),
                Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe"),
            };
            // Only a non-empty localized_type replaces the LocalizedType already on the model.
            var type = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            if (!string.IsNullOrEmpty(type))
                model.LocalizedType = type;

            // The shop price goes into the new LockedInt after the initializer. An absent key
            // gives 0.
            model.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);

            return model;
        }
    }
}
