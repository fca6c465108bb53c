/*
 * Builds a decor item from a JSON object. Unlike the ground-placed items, it derives straight from
 * ItemBase and declares its own TemplatePrefab. The constructor passes null to the base and sets
 * the Decor craft category. The factory then copies the common fields.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemOutside : ItemBase
    {
        public string TemplatePrefab;

        /// <summary>
        /// Decor is the category every outside item starts with; the sibling item types here use
        /// Common.
        /// </summary>
        public ItemOutside()
            : base(null)
        {
            CraftCategory = CraftCategory.Decor;
        }

        /// <summary>
        /// Hides ItemBase.GetModel and returns the concrete decor type.
        /// </summary>
        public static new ItemOutside GetModel(JSONObject jsonObj)
        {
            var model = new ItemOutside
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
                Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe"),

            };
            // LocalizedType changes only when the data holds a non-empty string.
            var type = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            if (!string.IsNullOrEmpty(type))
                model.LocalizedType = type;

            // Writes the price into the LockedInt that the initializer created. A missing key
            // yields 0.
            model.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
			
			
            return model;
        }
    }
}
