/*
 * Builds a spare-part item from a JSON object. The item derives directly from ItemBase and carries
 * its own template prefab field. The constructor sets the Common craft category. The factory
 * copies the shared fields, then marks every part it produces as breakable.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemSparePart : ItemBase
    {
        public string TemplatePrefab;

        public ItemSparePart()
            : base(null)
        {
            CraftCategory = CraftCategory.Common;
        }

        /// <summary>
        /// Hides the base GetModel.
        /// </summary>
        public static new ItemSparePart GetModel(JSONObject jsonObj)
        {
            var model = new ItemSparePart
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
            // A non-empty localized_type overrides the inherited LocalizedType. Otherwise that
            // value stays.
            var type = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            if (!string.IsNullOrEmpty(type))
                model.LocalizedType = type;

            // The price is stored through the LockedInt created above. A missing shop_price means
            // 0.
            model.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
			
            // Set unconditionally after parsing, so no JSON key can make a spare part
            // non-breakable.
            model.IsBreakable = true;
            
            return model;
        }
    }
}
