/*
 * Describes edible items loaded from JSON, built through GetModel. Besides the shared item fields
 * it reads stacking limits, a recipe and the items left after use. It also reads an "effects" map,
 * whose known keys are copied into the consumable effect fields. An optional "conversion" block
 * names a converter type and its output. Unlike the ground-placed items, no condition points are
 * read here.
 */
using System.Collections.Generic;
using Assets.Scripts.Tools;
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.Items
{
    /// <summary>
    /// Еда, всё что только можно скушать - и несъедобное тут
    /// </summary>
    public class ItemFood : ItemConsumable
    {
        /// <summary>
        /// Full effect map as read from JSON; only five known keys are also copied into the typed
        /// effect fields.
        /// </summary>
        public Dictionary<string, int> Effects;
        /// <summary>
        /// Stays null unless the JSON has a "conversion" object.
        /// </summary>
        public ConversionOfItem Conversion;

        public ItemFood()
        {
            CraftCategory = CraftCategory.Common;
        }

        public static ItemFood GetModel(JSONObject jsonObj)
        {
            var modelToReturn = new ItemFood();

            modelToReturn.Names = MyJsonHelper.GetListStringField(jsonObj, "names");

            modelToReturn.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
            modelToReturn.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
            modelToReturn.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
            var localizedtype = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            if (!string.IsNullOrEmpty(localizedtype))
                modelToReturn.LocalizedType = localizedtype;

            modelToReturn.ShopPrice = new LockedInt();
            modelToReturn.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
            modelToReturn.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0f);
            modelToReturn.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0f);
            modelToReturn.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench", false);

            // Stack settings; MaxInSlot defaults to 0 when "max_in_slot" is absent.
            modelToReturn.IsStackable = MyJsonHelper.GetBoolField(jsonObj, "is_stackable", false);
            modelToReturn.MaxInSlot = MyJsonHelper.GetIntField(jsonObj, "max_in_slot", 0);

            modelToReturn.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");
            // Items that remain after consuming this one, as name → count.
            modelToReturn.LeaveAfterUse = MyJsonHelper.GetDictStringInt(jsonObj, "leave_after_use");

            modelToReturn.Effects = MyJsonHelper.GetDictStringInt(jsonObj, "effects");
            // Each typed effect is set only when its key exists, so absent keys keep their
            // inherited values. Example: {"hunger": 20, "poison": 5} sets HungerEffect to 20;
            // "poison" stays only in Effects.
            if (modelToReturn.Effects.ContainsKey("health"))
                modelToReturn.HealthEffect = modelToReturn.Effects["health"];
            if (modelToReturn.Effects.ContainsKey("hunger"))
                modelToReturn.HungerEffect = modelToReturn.Effects["hunger"];
            if (modelToReturn.Effects.ContainsKey("thirst"))
                modelToReturn.ThirstEffect = modelToReturn.Effects["thirst"];
            if (modelToReturn.Effects.ContainsKey("energy"))
                modelToReturn.EnergyEffect = modelToReturn.Effects["energy"];
            if (modelToReturn.Effects.ContainsKey("comfort"))
                modelToReturn.ComfortEffect = modelToReturn.Effects["comfort"];

            // The conversion object is built only when the field exists, so callers must handle a
            // null Conversion.
            if (jsonObj.HasField("conversion"))
            {
                var convertObj = jsonObj["conversion"];
                modelToReturn.Conversion = new ConversionOfItem();
                // ConverterType names the kind of converter that accepts this item; ConvertResult
                // maps output item names to amounts.
                modelToReturn.Conversion.ConverterType = MyJsonHelper.GetStringField(convertObj, "converter_type", string.Empty);
                modelToReturn.Conversion.ConvertResult = MyJsonHelper.GetDictStringInt(convertObj, "convert_result");
            }
            return modelToReturn;
        }
    }
}
