/*
 * Fishing rod item in the tools craft category, made selectable through ItemHandy. GetModel fills
 * it from JSON with names, display strings, prefabs, price, attack time, crafting values,
 * condition, workbench need and recipe, using empty, zero or false defaults.
 */
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items.SpecialItems
{
    public class ItemFishingRod:ItemHandy
    {
        public float AttackTime;

        public ItemFishingRod() : base()
        {
            // Assigned after the ItemHandy constructor runs, so the rod is both selectable and
            // filed under tools.
            CraftCategory = CraftCategory.Tools;
        }

        public static ItemFishingRod GetModel(JSONObject jsonObj)
        {
            ItemFishingRod fishingRod = new ItemFishingRod();
            fishingRod.Names = MyJsonHelper.GetListStringField(jsonObj, "names");
            fishingRod.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
            // localized_type is copied as read, so an empty value replaces whatever the
            // constructors set rather than being skipped as in ItemTool.
            fishingRod.LocalizedType = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            fishingRod.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
            fishingRod.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
            fishingRod.InHandPrefab = MyJsonHelper.GetStringField(jsonObj, "in_hand_prefab", string.Empty);
            // Each rod gets its own LockedInt before its value is set from shop_price, which
            // defaults to 0.
            fishingRod.ShopPrice = new LockedInt();
            fishingRod.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
            fishingRod.AttackTime = MyJsonHelper.GetFloatField(jsonObj, "attack_time", 0f);
            fishingRod.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0f);
            fishingRod.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0f);
            fishingRod.MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0f);
            fishingRod.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench", false);
            fishingRod.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");
            return fishingRod;
        }
    }
}
