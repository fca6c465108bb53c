/*
 * Builds decor item models from JSON; each missing field falls back to an empty string, zero or
 * false, and the constructor fixes the craft category to Decor.
 */
using Assets.Scripts.Models.Items;
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items {
    public class ItemDecor : ItemGroundPlaced {

        public ItemDecor(): base() {
            CraftCategory = CraftCategory.Decor;
        }

        public static ItemDecor GetModel(JSONObject jsonObj) {
            ItemDecor model = new ItemDecor();
            model.Names = jsonObj.GetListStringField("names");
            model.LocalizedName = jsonObj.GetStringField("localized_name", string.Empty);
            model.Icon = jsonObj.GetStringField("icon", string.Empty);
            model.Prefab = jsonObj.GetStringField("prefab", string.Empty);
			model.TemplatePrefab = jsonObj.GetStringField("template_prefab", string.Empty);
            string tempLocalizedType = jsonObj.GetStringField("localized_type", string.Empty);
            // Only a non-empty localized type replaces whatever the base constructor set.
            if(!string.IsNullOrEmpty(tempLocalizedType))
                model.LocalizedType = tempLocalizedType;
            // The shop price is held in a LockedInt and assigned through its Value.
            model.ShopPrice = new LockedInt();
            model.ShopPrice.Value = jsonObj.GetIntField("shop_price", 0);
            model.CraftTime = jsonObj.GetFloatField("craft_time", 0.0f);
            model.CraftPointsToLearn = jsonObj.GetFloatField("craft_points_to_learn", 0.0f);
            model.MaxConditionPoints = jsonObj.GetFloatField("max_condition_points", 0.0f);
            model.IsStackable = jsonObj.GetBoolField("is_stackable", false);
            model.MaxInSlot = jsonObj.GetIntField("max_in_slot", 0);
            model.NeedWorkbench = jsonObj.GetBoolField("need_workbench", false);
            model.Recipe = jsonObj.GetDictStringInt("recipe");
            return model;
        }
    }
}
