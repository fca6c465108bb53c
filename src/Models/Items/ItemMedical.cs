/*
 * Describes medical consumables loaded from JSON through GetModel. It reads the shared item
 * fields, stack settings and a recipe, then an "effects" map whose known keys are copied into the
 * consumable effect fields. The parsing matches ItemFood, except that neither items left after use
 * nor a conversion block are read here.
 */
using System.Collections.Generic;
using Assets.Scripts.Tools;
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.Items
{
    /// <summary>
    /// Бинты, аптечки и тп
    /// </summary>
    public class ItemMedical : ItemConsumable
    {
        /// <summary>
        /// Full effect map from JSON; health, hunger, thirst, energy and comfort are also copied
        /// into typed fields.
        /// </summary>
        public Dictionary<string, int> Effects;
        public ConversionOfItem Conversion;

        /// <summary>
        /// Relies on the parameterless ItemConsumable constructor and assigns the Common craft
        /// category.
        /// </summary>
        public ItemMedical()
        {
            CraftCategory = CraftCategory.Common;
        }

        public static ItemMedical GetModel(JSONObject jsonObj)
        {
            var modelToReturn = new ItemMedical();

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

            // Stacking settings default to not stackable with MaxInSlot 0.
            modelToReturn.IsStackable = MyJsonHelper.GetBoolField(jsonObj, "is_stackable", false);
            modelToReturn.MaxInSlot = MyJsonHelper.GetIntField(jsonObj, "max_in_slot", 0);

            modelToReturn.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");

            modelToReturn.Effects = MyJsonHelper.GetDictStringInt(jsonObj, "effects");
            // Typed effects change only for keys that are present. Example: {"health": 30} sets
            // HealthEffect to 30 and leaves the other four as inherited.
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

            return modelToReturn;
        }
    }
}
