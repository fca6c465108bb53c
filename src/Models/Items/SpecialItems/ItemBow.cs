/*
 * Bow item in the weapons craft category, filled from JSON by GetModel. Along with the shared
 * handy-item fields, it reads attack time, the ammo item name, prepare and shot sounds, and shoot
 * range. BowItemController resolves Ammo through the item pool and plays ShotSound when an arrow
 * is launched.
 */
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items.SpecialItems
{
    public class ItemBow:ItemHandy
    {
        public float AttackTime;
        /// <summary>
        /// Name of the item counted and consumed as ammo. BowItemController looks it up both in the
        /// player's inventory and in the item pool.
        /// </summary>
        public string Ammo;
        public string PrepareSound;
        public string ShotSound;
        public float ShootRange;
        public ItemBow() : base()
        {
            CraftCategory = CraftCategory.Weapons;
        }

        public static ItemBow GetModel(JSONObject jsonObj)
        {
            ItemBow bow = new ItemBow();
            bow.Names = MyJsonHelper.GetListStringField(jsonObj, "names");
            bow.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
            // Unlike ItemTool and ItemBlueprint, localized_type is assigned without an emptiness
            // check, so the JSON value, even an empty one, replaces what the constructors set.
            bow.LocalizedType = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            bow.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
            bow.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
            bow.InHandPrefab = MyJsonHelper.GetStringField(jsonObj, "in_hand_prefab", string.Empty);
            bow.ShopPrice = new LockedInt();
            bow.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
            bow.AttackTime = MyJsonHelper.GetFloatField(jsonObj, "attack_time", 0f);
            bow.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0f);
            bow.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0f);
            bow.MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0f);
            bow.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench", false);
            bow.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");
            bow.Ammo = MyJsonHelper.GetStringField(jsonObj, "ammo", string.Empty);
            bow.PrepareSound = MyJsonHelper.GetStringField(jsonObj, "prepare_sound", string.Empty);
            bow.ShotSound = MyJsonHelper.GetStringField(jsonObj, "shot_sound", string.Empty);
            bow.ShootRange = MyJsonHelper.GetFloatField(jsonObj, "shoot_range", 0f);
            return bow;
        }
    }
}
