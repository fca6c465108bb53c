using Assets.Scripts.Models.Items;
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items {
    /// <summary>
    /// Decor item loaded from data files; the constructor fixes its craft category to Decor.
    /// </summary>
    public class ItemDecor : ItemGroundPlaced {

        public ItemDecor(): base() {
            CraftCategory = CraftCategory.Decor;
        }

        /// <summary>
        /// Missing optional fields default to an empty string, 0 or false; "names" and "recipe" are
        /// read without defaults.
        /// </summary>
        public static ItemDecor GetModel(JSONObject jsonObj) {
            ItemDecor model = new ItemDecor();
            model.Names = MyJsonHelper.GetListStringField(jsonObj, "names");
            model.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
            model.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
            model.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
			model.TemplatePrefab = MyJsonHelper.GetStringField(jsonObj, "template_prefab", string.Empty);
            string tempLocalizedType = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            // An empty or missing localized_type leaves the default set by the base constructor.
            if(!string.IsNullOrEmpty(tempLocalizedType))
                model.LocalizedType = tempLocalizedType;
            model.ShopPrice = new LockedInt();
            model.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
            model.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0.0f);
            model.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0.0f);
            model.MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0.0f);
            model.IsStackable = MyJsonHelper.GetBoolField(jsonObj, "is_stackable", false);
            model.MaxInSlot = MyJsonHelper.GetIntField(jsonObj, "max_in_slot", 0);
            model.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench", false);
            model.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");
            return model;
        }
    }
}
