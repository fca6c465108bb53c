// One element of an animal's "items" array in Animals.json:
//   { "item_name": "raw_meat", "amount": 2 }
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models
{
    /// <summary>
    /// An item and its count given as a reward.
    /// </summary>
    public class ItemRewardModel
    {
        public ItemRewardModel(JSONObject json)
        {
            ItemName = MyJsonHelper.GetStringField(json, "item_name", string.Empty);
            Amount = MyJsonHelper.GetIntField(json, "amount", 1);
        }

        public string ItemName { get; set; }

        public int Amount { get; set; }
    }
}
