/*
 * Defines a custom construction item model and builds it from JSON. GetModel fills the same shared
 * fields as the other construction items and maps construction_type_custom onto
 * ConstructionCustomType. It reads power figures only when an item_electric_type key is present,
 * and the electric type decides which figures are read.
 */
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.Items
{
    public class ItemConstructionCustom : ItemBase
    {
        public string TemplatePrefab;
        public ConstructionCustomType ConstructionType;
        /// <summary>
        /// Set only for a gas_generator item; it stays zero otherwise.
        /// </summary>
        public int Power;
        /// <summary>
        /// Set only for a gas_generator item; it stays zero otherwise.
        /// </summary>
        public float FuelConsumption;
        /// <summary>
        /// Set only for a consumer item. It is read through the integer getter and stored as a
        /// float.
        /// </summary>
        public float PowerConsumption;

        /// <summary>
        /// The base receives null, and every instance starts in the Construction category and is
        /// selectable.
        /// </summary>
        public ItemConstructionCustom() : base(null)
        {
            CraftCategory = CraftCategory.Construction;
            IsSelectable = true;
        }

        public static ItemConstructionCustom GetModel(JSONObject jsonObj)
        {
            ItemConstructionCustom newItem = new ItemConstructionCustom();

            newItem.Names = MyJsonHelper.GetListStringField(jsonObj, "names");
            newItem.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
            newItem.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
            newItem.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
            newItem.TemplatePrefab = MyJsonHelper.GetStringField(jsonObj, "template_prefab", string.Empty);

            var localizedType = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            // LocalizedType changes only when the JSON supplies a non-empty value.
            if (!string.IsNullOrEmpty(localizedType)) newItem.LocalizedType = localizedType;
            newItem.ShopPrice = new LockedInt();
            newItem.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);

            newItem.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0f);
            newItem.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0f);
            newItem.MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0f);
            newItem.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench", false);

            newItem.IsStackable = MyJsonHelper.GetBoolField(jsonObj, "is_stackable", false);
            newItem.MaxInSlot = MyJsonHelper.GetIntField(jsonObj, "max_in_slot", 0);
            newItem.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");

            string constrCustomEnumType = MyJsonHelper.GetStringField(jsonObj, "construction_type_custom", string.Empty);
            // Matching is exact and case-sensitive. A missing or unmatched value hits no case and
            // leaves ConstructionType at the enum's default.
            switch (constrCustomEnumType)
            {
                case "window":
                    newItem.ConstructionType = ConstructionCustomType.Window;
                    break;
                case "door":
                    newItem.ConstructionType = ConstructionCustomType.Door;
                    break;
                    case "wallplaced":
                    newItem.ConstructionType = ConstructionCustomType.WallPlaced;
                    break;
 case "foundationplaced":
                    newItem.ConstructionType = ConstructionCustomType.FoundationPlaced;
                    break;
 case "switchplaced":
                    newItem.ConstructionType = ConstructionCustomType.SwitchPlaced;
                    break;
            }
            // Without item_electric_type, Power, FuelConsumption and PowerConsumption all stay
            // zero.
            if (jsonObj.HasField("item_electric_type"))
            {
                string electricType = MyJsonHelper.GetStringField(jsonObj, "item_electric_type", string.Empty);
                // A generator gets both output power and fuel use, and a consumer gets only its
                // power draw. Any other type sets none of the three fields.
                switch (electricType)
                {
                    case "gas_generator":
                        newItem.Power = MyJsonHelper.GetIntField(jsonObj, "power", 0);
                        newItem.FuelConsumption = MyJsonHelper.GetFloatField(jsonObj, "fuel_consumption", 0f);
                        break;
                    case "consumer":
                        newItem.PowerConsumption = MyJsonHelper.GetIntField(jsonObj, "power_consumption", 0);
                        break;
                }
            }
            return newItem;
        }


    }
}
