/*
 * Builds a seed item from a JSON object, reading names, localized name and type, icon, base plant,
 * shop price and stacking settings, on top of a constructor that fixes the category.
 */
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemSeed : ItemBase
    {
        public string BasePlant;

        public ItemSeed() : base(null)
        {
            // Set in the constructor, so every seed created here, including through GetModel,
            // carries the Seeds category.
            ItemCategory = ItemCategory.Seeds;
        }

        public static ItemSeed GetModel(JSONObject jsonObj)
        {
            ItemSeed item = new ItemSeed()
            {
                Names = MyJsonHelper.GetListStringField(jsonObj, "names"),
                LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name"),
                Icon = MyJsonHelper.GetStringField(jsonObj, "icon"),
                BasePlant = MyJsonHelper.GetStringField(jsonObj, "base_plant"),
            };

            // LocalizedType is only overwritten when the JSON gives a non-empty value; otherwise
            // whatever the base class set is kept.
            var locType = MyJsonHelper.GetStringField(jsonObj, "localized_type");
            if (!string.IsNullOrEmpty(locType))
                item.LocalizedType = locType;

            item.ShopPrice = new LockedInt()
            {
                Value = MyJsonHelper.GetIntField(jsonObj, "shop_price")
            };

            item.IsStackable = MyJsonHelper.GetBoolField(jsonObj, "is_stackable");
            item.MaxInSlot = MyJsonHelper.GetIntField(jsonObj, "max_in_slot");

            return item;
        }
    }
}
