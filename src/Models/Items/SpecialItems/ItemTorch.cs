/*
 * Torch item in the tools craft category. GetModel fills it from JSON with the same set of fields
 * as ItemFishingRod, including an attack time; no torch-specific key is read.
 */
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items.SpecialItems
{
    public class ItemTorch:ItemHandy
    {
        public float AttackTime;
        public ItemTorch() : base()
        {
            // Overrides the craft category after ItemHandy has set IsSelectable.
            CraftCategory = CraftCategory.Tools;
        }

        public static ItemTorch GetModel(JSONObject jsonObj)
        {
            ItemTorch torch = new ItemTorch();
            torch.Names = MyJsonHelper.GetListStringField(jsonObj, "names");
            torch.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
            // Assigned without an emptiness check, so a JSON value, even an empty one, replaces
            // the constructors' LocalizedType.
            torch.LocalizedType = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            torch.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
            torch.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
            torch.InHandPrefab = MyJsonHelper.GetStringField(jsonObj, "in_hand_prefab", string.Empty);
            torch.ShopPrice = new LockedInt();
            torch.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
            torch.AttackTime = MyJsonHelper.GetFloatField(jsonObj, "attack_time", 0f);
            torch.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0f);
            torch.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0f);
            torch.MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0f);
            torch.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench", false);
            // The recipe dictionary is stored as GetDictStringInt returns it, with no check of
            // names or counts here.
            torch.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");
            return torch;
        }
    }
}
