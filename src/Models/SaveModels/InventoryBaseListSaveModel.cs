/*
 * Converts inventory save data both ways. One constructor takes a save model from each live
 * inventory, and the other rebuilds the models from the elements of a JSON array.
 * GetSerializedJson writes the models back into a new JSON array in the same order.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.InventoryData;

namespace Assets.Scripts.Models.SaveModels
{
    public class InventoryBaseListSaveModel
    {
        public List<InventorySaveModel> InventoryList = new List<InventorySaveModel>();

        public InventoryBaseListSaveModel(List<Inventory> inventoryBases)
        {
            foreach (var inventory in inventoryBases)
            {
                InventoryList.Add(inventory.GetInventoryBaseSaveModel());
            }
        }

        public InventoryBaseListSaveModel(JSONObject jsonObject)
        {
            // Each array element becomes one model, and an empty array leaves the list empty.
            foreach (var json in jsonObject.list)
            {
                InventoryList.Add(new InventorySaveModel(json));
            }
        }

        public JSONObject GetSerializedJson()
        {
            var inventoryListJson = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var inventory in InventoryList)
            {
                inventoryListJson.Add(inventory.GetSerializedJson());
            }
            return inventoryListJson;
        }
    }
}
