/*
 * Top-level save holding the player model and all scenes, under the PlayerSaveModel and
 * AllScenesSaveModel keys.
 */
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels
{
    public class SaveModel
    {
        public PlayerSaveModel PlayerSaveModel;
        public AllScenesSaveModel AllScenesSaveModel;

        public SaveModel(string savefileJson)
        {
            // A null or empty string only logs a message and leaves both models null.
            if (!string.IsNullOrEmpty(savefileJson))
            {
                JSONObject jsonObject = new JSONObject(savefileJson);
                this.PlayerSaveModel = new PlayerSaveModel(jsonObject["PlayerSaveModel"]);
                this.AllScenesSaveModel = new AllScenesSaveModel(jsonObject["AllScenesSaveModel"]);
            }
            else
            {
                Debug.Log("Creating empty save");
            }
        }

        public SaveModel()
        {
        }

        /// <summary>
        /// Both models must be set, since each is serialized in turn.
        /// </summary>
        public JSONObject GetSerializedJson()
        {
            JSONObject ans = new JSONObject();

            ans.AddField("PlayerSaveModel", PlayerSaveModel.GetSerializedJson());
            ans.AddField("AllScenesSaveModel", AllScenesSaveModel.GetSerializedJson());

            return ans;
        }
    }
}
