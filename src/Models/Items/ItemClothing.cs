/*
 * Describes wearable clothing loaded from JSON. GetModel creates an instance and copies the shared
 * item fields, such as names, prices and crafting data, reading each with the helper and passing a
 * default. It then turns the "wear_point" string into a WearPoint value and reads an "effects" map
 * of effect name to amount. The constructor sets the craft category and a None wear point, and
 * these stay in place unless the JSON overrides the wear point.
 */
using System.Collections.Generic;
using Assets.Scripts.Tools;
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.Items
{
    /// <summary>
    /// Одежда
    /// </summary>
    public class ItemClothing : ItemBase
    {
        /// <summary>
        /// Raw "wear_point" string as read from JSON; WearPointType is the parsed form of it.
        /// </summary>
        public string WearPoint;
        public Dictionary<string, int> Effects;
        public Assets.Scripts.Models.Items.WearPoint WearPointType;

        /// <summary>
        /// Passes null to ItemBase; afterwards sets the Clothing craft category and the None wear
        /// point that GetModel may overwrite.
        /// </summary>
        public ItemClothing() : base(null)
        {
            CraftCategory = CraftCategory.Clothing;
            WearPointType = Assets.Scripts.Models.Items.WearPoint.None;
        }

        public static ItemClothing GetModel(JSONObject jsonObj)
        {
            var modelToReturn = new ItemClothing();

            modelToReturn.Names = MyJsonHelper.GetListStringField(jsonObj, "names");

            modelToReturn.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
            modelToReturn.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
            modelToReturn.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
            var localizedtype = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            // LocalizedType is replaced only by a non-empty value, so an absent or empty
            // "localized_type" keeps whatever the base class set.
            if (!string.IsNullOrEmpty(localizedtype))
                modelToReturn.LocalizedType = localizedtype;

            // A fresh LockedInt is created before Value is assigned.
            modelToReturn.ShopPrice = new LockedInt();
            modelToReturn.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
            modelToReturn.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0f);
            modelToReturn.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0f);
            modelToReturn.MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0f);
            modelToReturn.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench", false);
            modelToReturn.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");

            modelToReturn.WearPoint = MyJsonHelper.GetStringField(jsonObj, "wear_point", string.Empty);
            // Matching is exact and case-sensitive; any other string, e.g. "Head" or "hands",
            // leaves WearPointType at None from the constructor.
            if (modelToReturn.WearPoint == "head")
                modelToReturn.WearPointType = Assets.Scripts.Models.Items.WearPoint.Head;
            if (modelToReturn.WearPoint == "body")
                modelToReturn.WearPointType = Assets.Scripts.Models.Items.WearPoint.Body;
            if (modelToReturn.WearPoint == "legs")
                modelToReturn.WearPointType = Assets.Scripts.Models.Items.WearPoint.Legs;
            if (modelToReturn.WearPoint == "feet")
                modelToReturn.WearPointType = Assets.Scripts.Models.Items.WearPoint.Feet;
            modelToReturn.Effects = MyJsonHelper.GetDictStringInt(jsonObj, "effects");

            return modelToReturn;
        }
    }
}
