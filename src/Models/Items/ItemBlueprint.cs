/*
 * Builds a blueprint item model from a JSON object. The icon is always the fixed blueprint icon
 * rather than a value read from JSON. The other fields are read with empty or zero defaults, and
 * the raw item string is stored in Item.
 */
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemBlueprint:ItemBase
    {
        public string Item;
        public ItemBlueprint() : base()
        {
        }

        public static ItemBlueprint GetModel(JSONObject jsonObj)
        {   
            ItemBlueprint item = new ItemBlueprint();
            item.Icon = "blueprint_icon";
            item.Names = MyJsonHelper.GetListStringField(jsonObj, "names");
            item.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
            string tempLocType = MyJsonHelper.GetStringField(jsonObj,"localized_type", string.Empty);
            // LocalizedType keeps whatever the base constructor set unless the JSON supplies a
            // non-empty value.
            if (!System.String.IsNullOrEmpty(tempLocType))
                item.LocalizedType = tempLocType;
            item.Description = MyJsonHelper.GetStringField(jsonObj,"description", string.Empty);
            item.ShopPrice = new LockedInt();
            item.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
            item.Item = MyJsonHelper.GetStringField(jsonObj, "item", string.Empty);
            return item;
        }
    }
}
