/*
 * Describes a keycard item loaded from JSON. GetModel copies the shared item fields and a template
 * prefab, then always marks the card unbreakable, even though condition points are still read. The
 * constructor passes null to ItemBase and sets the Common craft category.
 */
using Assets.Scripts.Tools;
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.Items
{
    /// <summary>
    /// Ключ-карта, не ломается
    /// </summary>
    public class ItemKeycard : ItemBase
    {
        /// <summary>
        /// Declared here on the keycard itself, since ItemKeycard derives directly from ItemBase.
        /// </summary>
        public string TemplatePrefab;

        public ItemKeycard() : base(null)
        {
            CraftCategory = CraftCategory.Common;
        }

        public static ItemKeycard GetModel(JSONObject jsonObj)
        {
            var modelToReturn = new ItemKeycard();

            modelToReturn.Names = MyJsonHelper.GetListStringField(jsonObj, "names");

            modelToReturn.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
            modelToReturn.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
            modelToReturn.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
            modelToReturn.TemplatePrefab = MyJsonHelper.GetStringField(jsonObj, "template_prefab", string.Empty);
            // Price is read before LocalizedType here; the order does not matter, as each
            // assignment is independent.
            modelToReturn.ShopPrice = new LockedInt();
            modelToReturn.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
            var localizedtype = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            if (!string.IsNullOrEmpty(localizedtype))
                modelToReturn.LocalizedType = localizedtype;

            modelToReturn.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0f);
            modelToReturn.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0f);

            // Condition points are still loaded, although IsBreakable is forced to false below.
            modelToReturn.MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0f);
            modelToReturn.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench", false);

            modelToReturn.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");

            // Set after all JSON reads, so no field in the data can make a keycard breakable.
            modelToReturn.IsBreakable = false;
            return modelToReturn;
        }
    }
}
