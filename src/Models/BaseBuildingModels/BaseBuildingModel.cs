/*
 * Builds a base-building definition from one JSON entry. The name comes from the caller, the
 * display name, icon and prefab come from string fields, and the "recipe" object is turned into
 * resource-name-to-count requirements.
 */
using Assets.Scripts.Tools.WorkWithFiles;
using System.Collections.Generic;

namespace Assets.Scripts.Models.BaseBuildingModels
{
    /// <summary>
    /// Строение базы, содержит данные для строительства
    /// </summary>
    public class BaseBuildingModel
    {
        public string BuildingName;
        public string Icon;
        public string LocalizedName;
        public string BuildingPrefab;
        public Dictionary<string, int> ResourcesToBuild;

        public BaseBuildingModel(JSONObject json, string buildingName)
        {
            BuildingName = buildingName;
            LocalizedName = json.GetField("localized_name").str;
            Icon = json.GetField("icon").str;
            BuildingPrefab = json.GetField("prefab").str;
            // The recipe is read with the indexer and converted as a whole into resource name →
            // required amount.
            ResourcesToBuild = MyJsonHelper.ConvertToDictStringInt(json["recipe"]);
        }
    }
}
