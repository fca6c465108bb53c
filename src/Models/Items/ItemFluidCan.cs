/*
 * Builds a fluid container item model from a JSON object. The constructor fixes the common craft
 * category and the fluid-can item category. GetModel then fills each field from the JSON, falling
 * back to an empty string, 0, false or the helper's result when a key is absent.
 */
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
	public class ItemFluidCan : ItemBase
	{
		public string LiquidType;
		/// <summary>
		/// Capacity of the can; the inventory slot view divides a holder's FluidAmount by it to
		/// fill the level bar, e.g. 2.5 in a can of 10 fills a quarter.
		/// </summary>
		public float CanVolume;

		public ItemFluidCan()
			: base(null)
		{
			//по умолчанию
			CraftCategory = CraftCategory.Common;
			ItemCategory = ItemCategory.FluidCans;
		}

		public static ItemFluidCan GetModel(JSONObject jsonObj)
		{
			ItemFluidCan newModel = new ItemFluidCan();

			newModel.Names = MyJsonHelper.GetListStringField(jsonObj, "names");
			newModel.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
			newModel.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);

			string localizedType = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
			// Only a non-empty "localized_type" overwrites LocalizedType, so otherwise the value
			// it already held stays.
			if (!string.IsNullOrEmpty(localizedType))
				newModel.LocalizedType = localizedType;

			//покупка
			newModel.ShopPrice = new LockedInt();
			// A missing "shop_price" gives a price of 0, held in a LockedInt rather than a plain
			// int.
			newModel.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);

			//крафт
			newModel.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0);
			newModel.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0);

			newModel.MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0);

			newModel.LiquidType = MyJsonHelper.GetStringField(jsonObj, "liquid_type", string.Empty);

			newModel.CanVolume = MyJsonHelper.GetFloatField(jsonObj, "can_volume", 0);

			newModel.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench", false);

			newModel.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");

			return newModel;
		}
	}
}
