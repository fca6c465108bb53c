/*
 * Firearm item model, built from a JSON object by GetModel, which fills shared item fields plus
 * ammo, sounds, magazine size and range.
 */
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
	public class ItemFirearm : ItemHandy
	{
		public WeaponCategory Category;

		public float AttackTime;

		public string Ammo;

		public string ShotSound;

		public string EmptySound;

		public string ReloadSound;

		public int MaxAmmo;

		public int ShootRange;

		public ItemFirearm()
		{
			// Firearms always belong to the weapons crafting category.
			this.CraftCategory = CraftCategory.Weapons;
		}

		public static ItemFirearm GetModel(JSONObject jsonObj)
		{
			ItemFirearm result = new ItemFirearm();
			result.Names = MyJsonHelper.GetListStringField(jsonObj, "names");
			result.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
			result.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
			result.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
			result.InHandPrefab = MyJsonHelper.GetStringField(jsonObj, "in_hand_prefab", string.Empty);
			// Only a non-empty localized_type overwrites LocalizedType; otherwise the inherited
			// value stays.
			string localizedType = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
			if (!string.IsNullOrEmpty(localizedType))
			{
				result.LocalizedType = localizedType;
			}
			string description = MyJsonHelper.GetStringField(jsonObj, "description", string.Empty);
			// A missing or empty description falls back to the generic weapon description key.
			if (string.IsNullOrEmpty(description))
			{
				result.Description = "item_type-weapon_descr";
			}
			else
			{
				result.Description = description;
			}
			string weaponCategory = MyJsonHelper.GetStringField(jsonObj, "weapon_category", string.Empty);
			// Only exact "pistol" or "rifle" map to a category; anything else, including a missing
			// field, stays None.
			result.Category = WeaponCategory.None;
			if (weaponCategory == "pistol")
			{
				result.Category = WeaponCategory.Pistol;
			}
			else if (weaponCategory == "rifle")
			{
				result.Category = WeaponCategory.Rifle;
			}
			// Each model gets its own LockedInt for the price.
			result.ShopPrice = new LockedInt();
			result.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
			// Missing numeric fields read as 0 and need_workbench as false.
			result.DamagePoints = MyJsonHelper.GetIntField(jsonObj, "damage_points", 0);
			result.AttackTime = MyJsonHelper.GetFloatField(jsonObj, "attack_time", 0f);
			result.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0f);
			result.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0f);
			result.MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0f);
			result.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench", false);
			result.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");
			result.Ammo = MyJsonHelper.GetStringField(jsonObj, "ammo", string.Empty);
			result.ShotSound = MyJsonHelper.GetStringField(jsonObj, "shot_sound", string.Empty);
			result.EmptySound = MyJsonHelper.GetStringField(jsonObj, "empty_sound", string.Empty);
			result.ReloadSound = MyJsonHelper.GetStringField(jsonObj, "reload_sound", string.Empty);
			result.MaxAmmo = MyJsonHelper.GetIntField(jsonObj, "max_ammo", 0);
			result.ShootRange = MyJsonHelper.GetIntField(jsonObj, "shoot_range", 0);
			return result;
		}
	}
}
