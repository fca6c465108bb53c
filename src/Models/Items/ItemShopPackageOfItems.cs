/*
 * Builds shop bundles from JSON: GetModel fills the base item fields from the entry and records
 * which items, with their counts, the bundle grants.
 */
using System.Collections.Generic;
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    /// <summary>
    /// A shop bundle from Items.shop_items: {"names": [s], "localized_name", "localized_type",
    /// "icon", "description": s, "shop_price": int, "items": {"&lt;item id&gt;": amount}}.
    /// </summary>
    public class ItemShopPackageOfItems : ItemBase
    {
        public Dictionary<string, int> ItemsInPackage { get; private set; }

        /// <summary>
        /// Passes null to the base and marks the object as a package, so its fields come only from
        /// GetModel.
        /// </summary>
        public ItemShopPackageOfItems() : base(null)
        {
            IsPackage = true;
        }

        public static ItemShopPackageOfItems GetModel(JSONObject jsonObj)
        {
            var modelToReturn = new ItemShopPackageOfItems();

            modelToReturn.Names = MyJsonHelper.GetListStringField(jsonObj, "names");
            modelToReturn.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
            var localizedtype = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            // An empty or missing localized_type leaves the base's LocalizedType as it was rather
            // than blanking it.
            if (!string.IsNullOrEmpty(localizedtype))
                modelToReturn.LocalizedType = localizedtype;
            modelToReturn.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
            modelToReturn.Description = MyJsonHelper.GetStringField(jsonObj, "description", string.Empty);
            // The price is wrapped in a LockedInt and set through Value; a missing shop_price
            // gives 0.
            modelToReturn.ShopPrice = new LockedInt();
            modelToReturn.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
            modelToReturn.ItemsInPackage = MyJsonHelper.GetDictStringInt(jsonObj, "items");

            return modelToReturn;
        }
    }
}
