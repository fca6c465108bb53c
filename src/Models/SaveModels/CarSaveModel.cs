/*
 * Saves and restores one car: prefab name, gas level, condition values for the body, oil, belt,
 * spark plugs and each wheel, plus position, rotation and an optional inventory list. The JSON
 * constructor reads every scalar field without a fallback, and GetSerializedJson writes them under
 * the same keys, so the two must change together when a field is added.
 */
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels
{
    public class CarSaveModel
    {
        public string PrefabName;
        public float GasLevel;
        public float BodyCondition;
        public float OilCondition;
        public float BeltCondition;
        public float SparkPlugsCondition;
        public float WheelFRCondition;
        public float WheelFLCondition;
        public float WheelRRCondition;
        public float WheelRLCondition;
        public Vector3 Position;
        public Vector3 Rotation;
        public InventoryBaseListSaveModel InventoryList;

        public CarSaveModel(JSONObject jsonObject)
        {
            PrefabName = jsonObject["PrefabName"].str;
            BeltCondition = jsonObject["BeltCondition"].n;
            BodyCondition = jsonObject["BodyCondition"].n;
            GasLevel = jsonObject["GasLevel"].n;
            OilCondition = jsonObject["OilCondition"].n;
            SparkPlugsCondition = jsonObject["SparkPlugsCondition"].n;
            WheelFLCondition = jsonObject["WheelFLCondition"].n;
            WheelFRCondition = jsonObject["WheelFRCondition"].n;
            WheelRLCondition = jsonObject["WheelRLCondition"].n;
            WheelRRCondition = jsonObject["WheelRRCondition"].n;
            Position = MyJsonHelper.GetVector3Field(jsonObject, "Position");
            Rotation = MyJsonHelper.GetVector3Field(jsonObject, "Rotation");
            // The inventory list loads only when the field exists and is not JSON null; otherwise
            // InventoryList stays null.
            if (jsonObject.HasField("InventoryList") && !jsonObject["InventoryList"].IsNull)
                InventoryList = new InventoryBaseListSaveModel(jsonObject["InventoryList"]);
        }

        /// <summary>
        /// Leaves every field at its default, including a null PrefabName and InventoryList.
        /// </summary>
        public CarSaveModel()
        {
        }

        public JSONObject GetSerializedJson()
        {
            var ans = new JSONObject();

            ans.AddField("PrefabName", PrefabName);
            ans.AddField("GasLevel", GasLevel);
            ans.AddField("BodyCondition", BodyCondition);
            ans.AddField("OilCondition", OilCondition);
            ans.AddField("BeltCondition", BeltCondition);
            ans.AddField("SparkPlugsCondition", SparkPlugsCondition);
            ans.AddField("WheelFLCondition", WheelFLCondition);
            ans.AddField("WheelFRCondition", WheelFRCondition);
            ans.AddField("WheelRLCondition", WheelRLCondition);
            ans.AddField("WheelRRCondition", WheelRRCondition);
            MyJsonHelper.AddVector3(ans, Position, "Position");
            MyJsonHelper.AddVector3(ans, Rotation, "Rotation");
            // Omitting the field when there is no inventory means a car without one still has none
            // after a reload.
            if (InventoryList != null)
                ans.AddField("InventoryList", InventoryList.GetSerializedJson());

            return ans;
        }
    }
}
