/*
 * Saves and restores one garden bed: its base item, current plant, plant start time, position,
 * rotation and an optional inventory list.
 */
using System;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels
{
    public class GardenBedSaveModel
    {
        /// <summary>
        /// These stay empty strings rather than null when the parameterless constructor is used.
        /// </summary>
        public string BaseItemName = string.Empty;
        public string CurrentPlant = string.Empty;
        public DateTime StartTime;
        public Vector3 Position;
        public Vector3 Rotation;
        public InventoryBaseListSaveModel InventoryList;
        public GardenBedSaveModel(JSONObject jsonObject)
        {
            CurrentPlant = jsonObject["CurrentPlant"].str;
            BaseItemName = jsonObject["BaseItemName"].str;
            // StartTime is written with DateTime.ToString and read with Convert.ToDateTime, both
            // in the current culture, so loading expects the culture that was used when saving.
            StartTime = Convert.ToDateTime(jsonObject["StartTime"].str);
            Position = MyJsonHelper.GetVector3Field(jsonObject, "Position");
            Rotation = MyJsonHelper.GetVector3Field(jsonObject, "Rotation");
            if (jsonObject.HasField("InventoryList") && !jsonObject["InventoryList"].IsNull)
                InventoryList = new InventoryBaseListSaveModel(jsonObject["InventoryList"]);
        }

        public GardenBedSaveModel()
        {
        }

        public JSONObject GetSerializedJson()
        {
            var ans = new JSONObject();
            ans.AddField("BaseItemName", BaseItemName);
            ans.AddField("CurrentPlant", CurrentPlant);
            ans.AddField("StartTime", StartTime.ToString());
            MyJsonHelper.AddVector3(ans, Position, "Position");
            MyJsonHelper.AddVector3(ans, Rotation, "Rotation");
            // Written only when present, matching the optional read.
            if (InventoryList != null)
                ans.AddField("InventoryList", InventoryList.GetSerializedJson());

            return ans;
        }
    }
}
