/*
 * Builds a real-money shop item from a JSON object, copying its names, store ids, icon, tag,
 * default price and the amount of money granted.
 */
using Assets.Scripts.Tools.LockedData;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Models.ShopModels
{
    public class ShopItemMoneyModel
    {
        public string InnerName;
        public string LocalizedName;

        public ProductType ProductType;

        public string GooglePlayId;
        public string AppStoreId;
        public string AmazoneId;

        public float DefaultPriceTag;

        public string Icon;
        public string Tag;

        /// <summary>
        /// The constructor doesn't set these three, so they stay 0 unless assigned.
        /// </summary>
        public int PlusPercent;
        public int RegularAmount;
        public int Amount;

        public LockedInt MoneyToAdd = new LockedInt();

        public ShopItemMoneyModel(JSONObject json)
        {
            InnerName = json["inner_name"].str;
            LocalizedName = json["localized_name"].str;

            // Any product type other than "consumable" becomes NonConsumable.
            if (json["product_type"].str == "consumable")
                ProductType = ProductType.Consumable;
            else
                ProductType = ProductType.NonConsumable;

            GooglePlayId = json["google_play_id"].str;
            AppStoreId = json["app_store_id"].str;
            AmazoneId = json["amazone_id"].str;

            Icon = json["icon"].str;
            Tag = json["tag"].str;

            DefaultPriceTag = json["default_price_tag"].n;
            // The JSON number is truncated to an int, so 99.9 gives 99.
            MoneyToAdd.Value = (int)json["money_to_add"].n;
        }
    }
}
