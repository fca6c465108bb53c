/*
 * Holds the growth settings of one plant type, read from its JSON entry. The name is supplied by
 * the caller, and every other field comes from a required JSON field. The size and growth-time
 * values describe how the plant develops; the final item name and amount describe what it yields.
 */
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Farming
{
    /// <summary>
    /// Модель сажанца из json
    /// </summary>
    public class PlantModel
    {
        public string PlantName;
        public string LocalizedPlantName;
        public bool IsSingle;
        public Vector3 StartSize;
        public Vector3 EndSize;
        public float HoursToGrow;
        public string FinalItemName;
        public int FinalItemAmount;

        public PlantModel(JSONObject json, string plantName)
        {
            PlantName = plantName;
            // Each field is read with GetField, so every key listed here must be present in the
            // entry.
            LocalizedPlantName = json.GetField("localized_name").str;
            IsSingle = json.GetField("is_single").b;
            StartSize = MyJsonHelper.GetVector3Field(json, "start_size");
            EndSize = MyJsonHelper.GetVector3Field(json, "end_size");
            HoursToGrow = json.GetField("hours_to_grow").n;
            FinalItemName = json.GetField("final_item_name").str;
            // The JSON number is cast to int, which truncates toward zero: 2.9 becomes 2.
            FinalItemAmount = (int)json.GetField("final_item_amount").n;
        }
    }
}
