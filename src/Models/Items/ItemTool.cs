/*
 * Tool item in the tools craft category, built from JSON by GetModel. Besides the fields shared
 * with other handy items, it reads attack time, a mining flag, four attack sounds and damage
 * points. Missing keys fall back to empty strings, zeros or false, except the description, which
 * gets a fixed fallback key.
 */
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;
using Assets.Scripts.Models.Items.SpecialItems;

namespace Assets.Scripts.Models.Items
{
    public class ItemTool:ItemHandy
    {
        public float AttackTime;
        public bool IsMining;
        public string AttackAirSound;
        public string AttackWoodSound;
        public string AttackStoneSound;
        public string AttackBodySound;
        public ItemTool() : base()
        {
            // Set after the ItemHandy constructor has already made the tool selectable.
            CraftCategory = CraftCategory.Tools;
        }

        public static ItemTool GetModel(JSONObject jsonObj)
        {
            
            ItemTool tool = new ItemTool();
            tool.Names = MyJsonHelper.GetListStringField(jsonObj, "names");
            string tempLocTypeVal = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            // Only a non-empty localized_type replaces the LocalizedType left by the constructors.
            if (!System.String.IsNullOrEmpty(tempLocTypeVal))
                tool.LocalizedType = tempLocTypeVal;
            string tempDescVal = MyJsonHelper.GetStringField(jsonObj, "description", string.Empty);
            // A missing or empty description falls back to the mining instrument description key,
            // whatever is_mining says. As a result, every tool ends up with a non-empty
            // Description.
            if (System.String.IsNullOrEmpty(tempDescVal))
                tool.Description = "item_type-mining_instrument_descr";
            else
                tool.Description = tempDescVal;
            tool.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
            tool.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
            tool.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
            tool.InHandPrefab = MyJsonHelper.GetStringField(jsonObj, "in_hand_prefab", string.Empty);
            // Each of the four surface sounds is read separately; an absent key leaves only that
            // sound's name empty.
            tool.AttackAirSound = MyJsonHelper.GetStringField(jsonObj, "attack_air_sound", string.Empty);
            tool.AttackWoodSound = MyJsonHelper.GetStringField(jsonObj, "attack_wood_sound", string.Empty);
            tool.AttackStoneSound = MyJsonHelper.GetStringField(jsonObj, "attack_stone_sound", string.Empty);
            tool.AttackBodySound = MyJsonHelper.GetStringField(jsonObj, "attack_body_sound", string.Empty);
            // A new LockedInt per tool keeps its price storage separate from other models.
            tool.ShopPrice = new LockedInt();
            tool.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
            // damage_points is read as an int into the inherited DamagePoints and is 0 when
            // absent.
            tool.DamagePoints = MyJsonHelper.GetIntField(jsonObj, "damage_points", 0);
            tool.AttackTime = MyJsonHelper.GetFloatField(jsonObj, "attack_time", 0f);
            tool.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0f);
            tool.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0f);
            tool.MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0f);
            tool.IsMining = MyJsonHelper.GetBoolField(jsonObj, "is_mining", false);
            tool.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench", false);
            tool.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");
            return tool;
        }

    }
}
