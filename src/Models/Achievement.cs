/*
 * Tracks progress toward a finish value, with two id strings, and round-trips through JSON.
 * Increment and Unlock are the only ways Unlocked changes. DeserializeJson rebuilds through the
 * constructor, so Unlocked is written out but not read back, and a loaded achievement starts
 * locked until one of them runs.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models
{
    public class Achievement
    {

        readonly GameManager _gameManager;

        public AchievementType AchievementType { get; private set; }

        public bool Unlocked { get; private set; }
        public int CurrentValue { get; set; }

        public string GoolgeID { get; private set; }
        public string AppleID { get; private set; }

        public int FinishValue { get; private set; }
        public int ServerValue { get; set; }

        public Achievement(string goolgeId, string appleId, int currentValue, int finishValue, int serverValue, AchievementType type, GameManager gameManager)
        {
            _gameManager = gameManager;

            GoolgeID = goolgeId;
            AppleID = appleId;

            CurrentValue = currentValue;
            FinishValue = finishValue;

            AchievementType = type;

            ServerValue = serverValue;
        }

        /// <summary>
        /// Unlocked is recomputed on every call, so a negative amount can relock it; with 8 of 10,
        /// Increment(3) gives 11 and unlocks.
        /// </summary>
        public void Increment(int amount)
        {
            CurrentValue += amount;
            Unlocked = CurrentValue >= FinishValue;
        }

        /// <summary>
        /// Raises progress to the finish value but never lowers it: 12 of 10 stays 12.
        /// </summary>
        public void Unlock() 
        {
            if (CurrentValue < FinishValue)
                CurrentValue = FinishValue;
            Unlocked = true;
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject jsonObj = new JSONObject();

            jsonObj.AddField("CurrentValue", CurrentValue);
            jsonObj.AddField("Unlocked", Unlocked);
            jsonObj.AddField("GoolgeID", GoolgeID);
            jsonObj.AddField("AppleID", AppleID);
            jsonObj.AddField("FinishValue", FinishValue);
            jsonObj.AddField("Type", AchievementType.ToString());
            jsonObj.AddField("ServerValue", ServerValue);

            return jsonObj;
        }

        /// <summary>
        /// Missing numbers read as 0 and missing strings as empty, so a bare object gives 0 of 0,
        /// which the next Increment marks unlocked.
        /// </summary>
        public static Achievement DeserializeJson(JSONObject json, GameManager gameManager) 
        {
            return new Achievement(
                MyJsonHelper.GetStringField(json, "GoolgeID", string.Empty),
                MyJsonHelper.GetStringField(json, "AppleID", string.Empty),
                MyJsonHelper.GetIntField(json, "CurrentValue"),
                MyJsonHelper.GetIntField(json, "FinishValue"),
                MyJsonHelper.GetIntField(json, "ServerValue"),
                AchievementsController.StringToAchivementType(MyJsonHelper.GetStringField(json, "Type", string.Empty)), 
                gameManager);
        }
    }
}
