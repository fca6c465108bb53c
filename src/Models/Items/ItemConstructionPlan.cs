/*
 * Defines a construction plan item and builds it from JSON. The icon and selectability are fixed
 * in code, while names, localized text, description, shop price and base_building come from the
 * JSON.
 */
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;
using System;
using UnityEngine;

namespace Assets.Scripts.Models.Items
{
    public class ItemConstructionPlan : ItemBase
    {
        /// <summary>
        /// Read from base_building, and an empty string when that key is missing.
        /// </summary>
        public String BaseBuilding;
        

        public ItemConstructionPlan() : base(null)
        {
        }

        public static ItemConstructionPlan GetModel(JSONObject jsonObj)
        {
            var newItem = new ItemConstructionPlan();

            // The icon is set in code rather than read from JSON, so every plan built here has the
            // same icon.
            newItem.Icon = "Item_ConstructionPlan";
            newItem.Names = MyJsonHelper.GetListStringField(jsonObj, "names");
            newItem.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
            var localizedType = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            if (!string.IsNullOrEmpty(localizedType)) newItem.LocalizedType = localizedType;
            newItem.Description = MyJsonHelper.GetStringField(jsonObj, "description", string.Empty);
            // Each plan gets its own LockedInt for the price.
            newItem.ShopPrice = new LockedInt();
            newItem.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
            newItem.BaseBuilding = MyJsonHelper.GetStringField(jsonObj, "base_building", string.Empty);
            newItem.IsSelectable = true;

            return newItem;
        }
    }
}
