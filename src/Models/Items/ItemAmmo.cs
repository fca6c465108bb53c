/*
 * Builds an ammo item model from a JSON object. Each field is read through MyJsonHelper, and every
 * item made this way is filed under the Weapons craft category.
 */
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
	public class ItemAmmo : ItemBase
	{
		/// <summary>
		/// Passes null to the base constructor and sets the craft category, so every instance,
		/// including those from GetModel, lands in Weapons.
		/// </summary>
		public ItemAmmo() : base(null) => CraftCategory = CraftCategory.Weapons;
		
		public static ItemAmmo GetModel(JSONObject jsonObj)
		{
			var itemModel = new ItemAmmo();

			itemModel.Names = MyJsonHelper.GetListStringField(jsonObj, "names");
			itemModel.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name");
			itemModel.Icon = MyJsonHelper.GetStringField(jsonObj, "icon");

			var locType = MyJsonHelper.GetStringField(jsonObj, "localized_type");
			// LocalizedType is only overwritten when the JSON gives a non-empty value, so a
			// missing or empty key keeps the value the item already has.
			if (!string.IsNullOrEmpty(locType))
				itemModel.LocalizedType = locType;

			// A fresh LockedInt is created here before its Value is assigned.
			itemModel.ShopPrice = new LockedInt();
			itemModel.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price");
			
			itemModel.DamagePoints = MyJsonHelper.GetFloatField(jsonObj, "damage_points");

			itemModel.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time");
			itemModel.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn");
			
			itemModel.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench");

			itemModel.IsStackable = MyJsonHelper.GetBoolField(jsonObj, "is_stackable");

			itemModel.MaxInSlot = MyJsonHelper.GetIntField(jsonObj, "max_in_slot");
			
			itemModel.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");

			return itemModel;
		}
	}
}
