/*
 * Converts the player's bag, quick-slot and equipment inventories to and from JSONObject trees for
 * saving. Each level has a JSON constructor for loading and a GetSerializedJson method for
 * writing. The levels nest from the player model to the inventory models, then to the slot models
 * and their item holders. InventorySaveModel.BuildInventoryBase turns a loaded model into a live
 * Inventory.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Models.SaveModels
{
    public class PlayerInventorySaveModel
    {
        public InventorySaveModel BagInventorySaveModel;
        public InventorySaveModel QuickSlotsInventorySaveModel;
        public InventorySaveModel EquipmentInventorySaveModel;

        public PlayerInventorySaveModel()
        {
        }

        public PlayerInventorySaveModel(JSONObject jsonObj)
        {
            // A null tree leaves all three inventories null, and any missing field leaves that
            // inventory null.
            if (jsonObj == null)
                return;

            if (jsonObj.HasField("BagInventorySaveModel"))
                BagInventorySaveModel = new InventorySaveModel(jsonObj["BagInventorySaveModel"]);
            if (jsonObj.HasField("QuickSlotsInventorySaveModel"))
                QuickSlotsInventorySaveModel = new InventorySaveModel(jsonObj["QuickSlotsInventorySaveModel"]);
            if (jsonObj.HasField("EquipmentInventorySaveModel"))
                EquipmentInventorySaveModel = new InventorySaveModel(jsonObj["EquipmentInventorySaveModel"]);
        }

        /// <summary>
        /// Expects all three inventories to be set, since GetSerializedJson is called on each one
        /// directly.
        /// </summary>
        public JSONObject GetSerializedJson()
        {
            var result = new JSONObject();
            result.AddField("BagInventorySaveModel", BagInventorySaveModel.GetSerializedJson());
            result.AddField("QuickSlotsInventorySaveModel", QuickSlotsInventorySaveModel.GetSerializedJson());
            result.AddField("EquipmentInventorySaveModel", EquipmentInventorySaveModel.GetSerializedJson());
            return result;
        }
    }

    public class InventorySaveModel
    {
        public List<InventorySlotSaveModel> Slots = new List<InventorySlotSaveModel>();
        public int SlotAmount;

        public InventorySaveModel()
        {
        }

        public InventorySaveModel(JSONObject jsonObject)
        {
            // A missing SlotAmount leaves it at 0, so BuildInventoryBase then places no slots.
            if (jsonObject.HasField("SlotAmount"))
                SlotAmount = (int) jsonObject["SlotAmount"].n;

            if (jsonObject.HasField("Slots"))
            {
                // Slots keep their saved order, which BuildInventoryBase relies on to put each one
                // back at its index.
                foreach (var slotJson in jsonObject["Slots"].list)
                    Slots.Add(new InventorySlotSaveModel(slotJson));
            }
        }

        public Assets.Scripts.Controllers.InventoryData.Inventory BuildInventoryBase()
        {
            var inventory = new Assets.Scripts.Controllers.InventoryData.Inventory();
            inventory.Init(SlotAmount);
            // Saved slots beyond SlotAmount are skipped: with SlotAmount 3 and five saved slots,
            // only the first three are placed. If fewer slots were saved, the rest stay as Init
            // left them.
            var slotIndex = 0;
            foreach (var inventorySlot in Slots)
            {
                if (slotIndex < SlotAmount)
                    inventory.Slots[slotIndex] = new Assets.Scripts.Controllers.InventoryData.InventorySlot(inventorySlot,
                        inventory);
                slotIndex++;
            }
            return inventory;
        }

        public JSONObject GetSerializedJson()
        {
            var result = new JSONObject();
            result.AddField("SlotAmount", SlotAmount);
            var slotsArray = new JSONObject(JSONObject.Type.ARRAY);
            for (var i = 0; i < Slots.Count; i++)
                slotsArray.Add(Slots[i] != null ? Slots[i].GetSerializedJson() : null);
            result.AddField("Slots", slotsArray);
            return result;
        }
    }

    public class InventorySlotSaveModel
    {
        public ItemHolderSaveModel PlacedItem;

        public InventorySlotSaveModel()
        {
        }

        public InventorySlotSaveModel(JSONObject modelJson)
        {
            // The string "empty" marks a slot with no item, and any other value is read as an item
            // holder.
            if (modelJson["PlacedItem"].IsString && modelJson["PlacedItem"].str == "empty")
                PlacedItem = null;
            else
                PlacedItem = new ItemHolderSaveModel(modelJson["PlacedItem"]);
        }

        public JSONObject GetSerializedJson()
        {
            var result = new JSONObject();
            // Writes the same "empty" marker that the loading constructor checks, so empty slots
            // round-trip.
            if (PlacedItem != null)
                result.AddField("PlacedItem", PlacedItem.GetSerializedJson());
            else
                result.AddField("PlacedItem", "empty");
            return result;
        }
    }
}
