/*
 * Builds a workbench item from a JSON object. Alongside the fields shared with other items, it
 * reads whether the bench has an inventory and how many slots it has. The constructor sets the
 * Common craft category. No localized_type key is consulted, so LocalizedType stays as the base
 * leaves it.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items.SpecialItems
{
    public class ItemWorkbench : ItemBase
    {
        public string TemplatePrefab;
        /// <summary>
        /// Read from have_inventory. It defaults to false.
        /// </summary>
        public bool HaveInventory;
        /// <summary>
        /// Read from inventory_slots, defaulting to 0. It is stored independently of HaveInventory.
        /// </summary>
        public int InventorySlots;

        public ItemWorkbench()
            : base(null)
        {
            CraftCategory = CraftCategory.Common;
        }

        /// <summary>
        /// Hides ItemBase.GetModel and returns the workbench type with its inventory settings
        /// filled.
        /// </summary>
        public static new ItemWorkbench GetModel(JSONObject jsonObj)
        {
            var model = new ItemWorkbench
            {
                Names = MyJsonHelper.GetListStringField(jsonObj, "names"),
                LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty),
                Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty),
                Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty),
                TemplatePrefab = MyJsonHelper.GetStringField(jsonObj, "template_prefab", string.Empty),
                ShopPrice = new Tools.LockedData.LockedInt(),

                CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0f),
                CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0f),
                MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0f),
                NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench", false),
                Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe"),

                HaveInventory = MyJsonHelper.GetBoolField(jsonObj, "have_inventory", false),
                InventorySlots = MyJsonHelper.GetIntField(jsonObj, "inventory_slots", 0),
            };

            // Written into the LockedInt created in the initializer. A missing key stores 0.
            model.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);

            return model;
        }
    }
}
