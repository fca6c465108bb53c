/*
 * Builds an electricity-generating ground-placed item from a JSON object. It reads the same common
 * fields as the consumer item, plus a power value. The constructor sets the Common craft category,
 * and GetModel fills in all the other data. Scalar keys that are absent fall back to the defaults
 * passed at each read.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemElectricGenerator : ItemGroundPlaced
    {
        public int Power;       //вырабатываемое или потребляеме число вольт

        public ItemElectricGenerator()
        {
            CraftCategory = CraftCategory.Common;
        }
        /// <summary>
        /// Hides the inherited factory, so it must be called on ItemGenerator's own type to get
        /// Power filled in.
        /// </summary>
        public static new ItemElectricGenerator GetModel(JSONObject jsonObj)
        {
            var model = new ItemElectricGenerator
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
                
                Power = MyJsonHelper.GetIntField(jsonObj, "power", 0),
                Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe"),
            };
            
            // A non-empty localized_type replaces the inherited LocalizedType. An empty or absent
            // one leaves it as it is.
            var type = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            if (!string.IsNullOrEmpty(type))
                model.LocalizedType = type;
            
            // Assigned after construction into the freshly created LockedInt. With no shop_price
            // key the price is 0.
            model.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
			
            return model;
        }
    }
}
