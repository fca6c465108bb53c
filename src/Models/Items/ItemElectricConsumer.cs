/*
 * Builds an electricity-consuming ground-placed item from one JSON object. The constructor fixes
 * the craft category, and the static factory fills the shared item fields plus this type's power
 * value. When a scalar key is missing, the factory uses the default given at its call: zero, false
 * or an empty string.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemElectricConsumer : ItemGroundPlaced
    {
        public int Power;       //вырабатываемое или потребляеме число вольт

        public ItemElectricConsumer()
        {
            CraftCategory = CraftCategory.Common;
        }

        /// <summary>
        /// Because this hides the base factory, only a call made through this type also reads the
        /// power field.
        /// </summary>
        public static new ItemElectricConsumer GetModel(JSONObject jsonObj)
        {
            var model = new ItemElectricConsumer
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
                
                Power = MyJsonHelper.GetIntField(jsonObj, "power", 0),
                Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe"),
            };

            // LocalizedType is overwritten only when the JSON gives a non-empty value, so a
            // missing key keeps the inherited value.
            var type = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            if (!string.IsNullOrEmpty(type))
                model.LocalizedType = type;

            // The price is stored in the LockedInt created in the initializer above. A missing
            // shop_price stores 0.
            model.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
            
            return model;
        }
    }
}
