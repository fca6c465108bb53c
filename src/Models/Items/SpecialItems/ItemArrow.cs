/*
 * Describes an arrow item loaded from JSON. GetModel reads the shared item fields and the damage
 * the arrow deals, plus a separate prefab for showing it in hand and the usual stacking and
 * crafting values. The constructor sets the Weapons craft category.
 */
using Assets.Scripts.Tools;
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.Items.SpecialItems
{
    /// <summary>
    /// Стрела
    /// </summary>
    public class ItemArrow : ItemBase
    {
        /// <summary>
        /// Prefab used when the item is held, distinct from Prefab.
        /// </summary>
        public string InHandPrefab;
        public float AttackTime;

        public string Ammo;
        public string PrepareSound;
        public string ShotSound;

        public float ShootRange;

        public ItemArrow() : base(null)
        {
            CraftCategory = CraftCategory.Weapons;
        }

        public static ItemArrow GetModel(JSONObject jsonObj)
        {
            var modelToReturn = new ItemArrow();

            modelToReturn.Names = MyJsonHelper.GetListStringField(jsonObj, "names");

            modelToReturn.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
            // Assigned directly, unlike the other item loaders, so a missing "localized_type"
            // replaces the inherited value with an empty string.
            modelToReturn.LocalizedType = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            modelToReturn.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
            modelToReturn.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
            modelToReturn.InHandPrefab = MyJsonHelper.GetStringField(jsonObj, "in_hand_prefab", string.Empty);

            modelToReturn.ShopPrice = new LockedInt();
            modelToReturn.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
            // Damage defaults to 0 when "damage_points" is absent.
            modelToReturn.DamagePoints = MyJsonHelper.GetIntField(jsonObj, "damage_points", 0);
            modelToReturn.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0f);
            modelToReturn.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0f);
            modelToReturn.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench", false);

            // Stacking defaults to off with MaxInSlot 0.
            modelToReturn.IsStackable = MyJsonHelper.GetBoolField(jsonObj, "is_stackable", false);
            modelToReturn.MaxInSlot = MyJsonHelper.GetIntField(jsonObj, "max_in_slot", 0);

            modelToReturn.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");
            return modelToReturn;
        }
    }
}
