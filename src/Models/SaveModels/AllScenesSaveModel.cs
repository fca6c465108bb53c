/*
 * Holds the saved data of every scene, keyed by scene name, and converts it to and from a
 * ScenesData JSON object whose field names are the scene names. Each scene model gets its name on
 * load and serializes its own data.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Models.SaveModels
{
    public class AllScenesSaveModel
    {
        public Dictionary<string, SceneSaveModel> ScenesData;

        public AllScenesSaveModel(JSONObject scenesDataJson)
        {
            ScenesData = new Dictionary<string, SceneSaveModel>();
            foreach (var sceneName in scenesDataJson["ScenesData"].keys)
                ScenesData[sceneName] = new SceneSaveModel(scenesDataJson["ScenesData"][sceneName], sceneName);
        }

        /// <summary>
        /// An empty model serializes to an empty ScenesData object.
        /// </summary>
        public AllScenesSaveModel() => ScenesData = new Dictionary<string, SceneSaveModel>();

        public JSONObject GetSerializedJson()
        {
            var ans = new JSONObject();
            var scenesJson = new JSONObject();
            foreach (var sceneData in ScenesData)
                scenesJson.AddField(sceneData.Key, sceneData.Value.GetSerializedJson());

            ans.AddField("ScenesData", scenesJson);

            return ans;
        }
    }
}
