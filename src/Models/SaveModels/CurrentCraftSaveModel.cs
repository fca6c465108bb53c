using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.SaveModels
{
    /// <summary>
    /// The craft in progress: {"ItemName": s, "ItemAmount": int, "StartCraftTime": s}. A null
    /// ItemName means nothing was being crafted.
    /// </summary>
    public class CurrentCraftSaveModel
    {
        public string ItemName;
        public int ItemAmount;
        public string StartCraftTime;

        public CurrentCraftSaveModel()
        {
        }

        public CurrentCraftSaveModel(JSONObject jsonObj)
        {
            ItemName = MyJsonHelper.GetStringField(jsonObj, "ItemName", null);
            ItemAmount = MyJsonHelper.GetIntField(jsonObj, "ItemAmount");
            StartCraftTime = MyJsonHelper.GetStringField(jsonObj, "StartCraftTime", null);
        }

        public JSONObject GetSerializedJson()
        {
            var ans = new JSONObject();
            ans.AddField("ItemName", ItemName);
            ans.AddField("ItemAmount", ItemAmount);
            ans.AddField("StartCraftTime", StartCraftTime);
            return ans;
        }
    }
}
