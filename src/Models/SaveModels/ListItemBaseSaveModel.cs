using System.Collections.Generic;

namespace Assets.Scripts.Models.SaveModels
{
    /// <summary>
    /// A list of item names, saved as a JSON array of strings. Each name is held as the ItemName
    /// of an ItemHolderSaveModel.
    /// </summary>
    public class ListItemBaseSaveModel
    {
        public List<ItemHolderSaveModel> Items = new List<ItemHolderSaveModel>();

        public ListItemBaseSaveModel(List<string> itemNames)
        {
            foreach (var itemName in itemNames)
                Items.Add(new ItemHolderSaveModel { ItemName = itemName });
        }

        public ListItemBaseSaveModel(JSONObject jsonObj)
        {
            foreach (var itemJson in jsonObj.list)
                Items.Add(new ItemHolderSaveModel { ItemName = itemJson.str });
        }

        public JSONObject GetSerializedJson()
        {
            var ans = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var item in Items)
                ans.Add(item.ItemName);
            return ans;
        }
    }
}
