/*
 * Defines a ground-placed item in the decor craft category, with a factory that fills it from
 * JSON. The factory reads names, display strings, prefabs, price, craft timing, condition,
 * stacking and a recipe, each with an empty, zero or false default when the key is absent.
 */
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemFarming:ItemGroundPlaced
    {
        public ItemFarming() : base()
        {
            // Runs after the ItemGroundPlaced constructor, so a farming item is both selectable
            // and filed under decor.
            CraftCategory = CraftCategory.Decor;
        }

        public static ItemFarming GetModel(JSONObject jsonObj)
        {
            ItemFarming farmingItem = new ItemFarming();
            farmingItem.Names = MyJsonHelper.GetListStringField(jsonObj, "names");
            farmingItem.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
            farmingItem.Icon = MyJsonHelper.GetStringField(jsonObj,"icon", string.Empty);
            farmingItem.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
            farmingItem.TemplatePrefab = MyJsonHelper.GetStringField(jsonObj, "template_prefab", string.Empty);
            string tempLocType = MyJsonHelper.GetStringField(jsonObj,"localized_type", string.Empty);
            // An empty or missing localized_type leaves the constructor's LocalizedType in place
            // instead of overwriting it with an empty string.
            if (!System.String.IsNullOrEmpty(tempLocType))
                farmingItem.LocalizedType = tempLocType;
            // Each call creates a fresh LockedInt before setting its value, so the price object is
            // not shared between models.
            farmingItem.ShopPrice = new LockedInt();
            farmingItem.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
            farmingItem.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0f);
            farmingItem.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0f);
            farmingItem.MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0f);
            farmingItem.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench", false);
            farmingItem.IsStackable = MyJsonHelper.GetBoolField(jsonObj, "is_stackable", false);
            // max_in_slot defaults to 0 when absent, whatever is_stackable holds.
            farmingItem.MaxInSlot = MyJsonHelper.GetIntField(jsonObj, "max_in_slot", 0);
            farmingItem.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");
            return farmingItem;
        }
    }
}
