/*
 * Saves and restores one item placed in the world: base name, health, fuel, power line id, working
 * state, position, rotation and an optional inventory list. Name and Hp must be present on load;
 * fuel, power line and working state fall back to defaults when missing.
 */
using System;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels
{
    public class GroundItemSaveModel
    {
        public string BaseItemName;
        public float Hp;
        public float FuelAmount;
        public string PowerLineId;
        public bool IsWorking;
        public Vector3 Position;
        public Vector3 Rotation;
        public InventoryBaseListSaveModel InventoryList;
        
        public GroundItemSaveModel(JSONObject jsonObject)
        {
            BaseItemName  = jsonObject["BaseItemName"].str;
            Hp = jsonObject["Hp"].n;
            Position = MyJsonHelper.GetVector3Field(jsonObject, "Position");
            Rotation = MyJsonHelper.GetVector3Field(jsonObject, "Rotation");
            // Missing fields load as an empty power line id, 0 fuel and not working, so saves
            // without them still load.
            PowerLineId = jsonObject.HasField("PowerLineId") ? jsonObject["PowerLineId"].str : String.Empty;
            FuelAmount = jsonObject.HasField("FuelAmount") ? jsonObject["FuelAmount"].n : 0f;
            IsWorking = jsonObject.HasField("IsWorking") && jsonObject["IsWorking"].b;
            // The inventory loads only when the field exists and is not JSON null.
            if(jsonObject.HasField("InventoryList") && !jsonObject["InventoryList"].IsNull)
                InventoryList = new InventoryBaseListSaveModel(jsonObject["InventoryList"]);
        }

        public GroundItemSaveModel()
        {
        }

        /// <summary>
        /// Writes every field, including the optional ones, so a reloaded item finds them all.
        /// </summary>
        public JSONObject GetSerializedJson()
        {
            JSONObject ans = new JSONObject();
            ans.AddField("BaseItemName", BaseItemName);
            ans.AddField("Hp", Hp);
            ans.AddField("FuelAmount", FuelAmount);
            ans.AddField("PowerLineId", PowerLineId);
            ans.AddField("IsWorking", IsWorking);
            MyJsonHelper.AddVector3(ans, Position, "Position");
            MyJsonHelper.AddVector3(ans, Rotation, "Rotation");
            if (InventoryList != null)
                ans.AddField("InventoryList", InventoryList.GetSerializedJson());

            return ans;
        }
    }
}
