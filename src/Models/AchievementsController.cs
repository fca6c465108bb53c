/*
 * Tracks the progress of eleven fixed achievements and syncs it to the game server and Google Play
 * Games. Init registers them. Then, if an encrypted snapshot is stored in PlayerPrefs and the game
 * server user is logged in, it decrypts the snapshot, copies its values in through FillData and
 * uploads to both services. SaveLocalAchievements writes the encrypted snapshot that the next Init
 * reads, so GetSerializedJson and StringToAchivementType must stay inverse for that snapshot to
 * round-trip.
 */
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using Assets.Scripts.Controllers;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models
{
    public class AchievementsController : MonoBehaviour
    {
        private GameManager _gameManager;
        private const string NOT_UPLOADED_ACHIEVEMENTS = "NotUploadedAchievements";

        /// <summary>
        /// Holds only the eleven types registered in Init, so any other key, such as None, throws
        /// KeyNotFoundException in the lookups below.
        /// </summary>
        private Dictionary<AchievementType, Achievement> _achievementsDictionary;

        public string CurrentAchievementsString { get; set; }

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
            _achievementsDictionary = new Dictionary<AchievementType, Achievement>();

            _achievementsDictionary.Add(AchievementType.Lumberjack, new Achievement("ACHIEVEMENT_ID_LUMBERJACK", "lumberjack", 0, 1000, 0, AchievementType.Lumberjack, _gameManager));
            _achievementsDictionary.Add(AchievementType.Miner, new Achievement("ACHIEVEMENT_ID_MINER", "miner", 0, 1000, 0, AchievementType.Miner, _gameManager));
            _achievementsDictionary.Add(AchievementType.BeginnerHunter, new Achievement("ACHIEVEMENT_ID_BEGINNER_HUNTER", "beginner_hunter", 0, 3, 0, AchievementType.BeginnerHunter, _gameManager));
            _achievementsDictionary.Add(AchievementType.Hunter, new Achievement("ACHIEVEMENT_ID_HUNTER", "hunter", 0, 1, 0, AchievementType.Hunter, _gameManager));
            _achievementsDictionary.Add(AchievementType.ProfessionalHunter, new Achievement("ACHIEVEMENT_ID_PROFESSIONAL_HUNTER", "professional_hunter", 0, 10, 0, AchievementType.ProfessionalHunter, _gameManager));
            _achievementsDictionary.Add(AchievementType.Firemage, new Achievement("ACHIEVEMENT_ID_FIREMAGE", "firemage", 0, 1, 0, AchievementType.Firemage, _gameManager));
            _achievementsDictionary.Add(AchievementType.Watermage, new Achievement("ACHIEVEMENT_ID_WATERMAGE", "watermage", 0, 1, 0, AchievementType.Watermage, _gameManager));
            _achievementsDictionary.Add(AchievementType.Workman, new Achievement("ACHIEVEMENT_ID_WORKMAN", "workman", 0, 500, 0, AchievementType.Workman, _gameManager));
            _achievementsDictionary.Add(AchievementType.Bowman, new Achievement("ACHIEVEMENT_ID_BOWMAN", "bowman", 0, 100, 0, AchievementType.Bowman, _gameManager));
            _achievementsDictionary.Add(AchievementType.Richman, new Achievement("ACHIEVEMENT_ID_RICHMAN", "richman", 0, 100000, 0, AchievementType.Richman, _gameManager));
            _achievementsDictionary.Add(AchievementType.RabbitLover, new Achievement("ACHIEVEMENT_ID_RABBIT_HUNTER", "rabbit_hunter", 0, 100000, 0, AchievementType.RabbitLover, _gameManager));

            Debug.Log("PlayerPrefs.HasKey(NOT_UPLOADED_ACHIEVEMENTS) " + PlayerPrefs.HasKey(NOT_UPLOADED_ACHIEVEMENTS));

            // When the user is not logged in nothing is loaded: the stored snapshot stays in
            // PlayerPrefs and each entry keeps the values given above.
            if (PlayerPrefs.HasKey(NOT_UPLOADED_ACHIEVEMENTS) && 
                       _gameManager.GameServerApi.User.IsLoggedIn)
            {
                var loadfrompref = PlayerPrefs.GetString(NOT_UPLOADED_ACHIEVEMENTS);
                CurrentAchievementsString = AES.Decrypt(loadfrompref, "ACHIEVEMENTS_ENCRYPTION_KEY");
                Debug.Log("ACHIEVEMENTS FROM LOCAL" + CurrentAchievementsString);
                FillData();
                // The game server is handed the dictionary before SendSocialAchievements advances
                // ServerValue on the incremental entries.
                SendParseAchievements();
                SendSocialAchievements();
            }
        }

        public void FillData()
        {
            // Expects an object keyed by achievement type name, with each value readable by
            // Achievement.DeserializeJson. Only CurrentValue and ServerValue are copied into the
            // existing entries, so the ids keep the values built in Init.
            Dictionary<string, JSONObject> tmpAchievements = Tools.WorkWithFiles.MyJsonHelper.ConvertToDictStringObject(new JSONObject(CurrentAchievementsString));
            foreach (var at in tmpAchievements)
            {

                Achievement tmpAchievement = Achievement.DeserializeJson(at.Value, _gameManager);

                // A key with no matching type maps to None, which is not registered, so this
                // lookup throws.
                _achievementsDictionary[StringToAchivementType(at.Key)].CurrentValue = tmpAchievement.CurrentValue;
                _achievementsDictionary[StringToAchivementType(at.Key)].ServerValue = tmpAchievement.ServerValue;
            }
        }

        void SendSocialAchievements()
        {
            Debug.Log("SendSocialAchievements()");
            if (Social.localUser.authenticated)
            {
                foreach (var a in _achievementsDictionary)
                {
                    switch (a.Key)
                    {
                        case AchievementType.Lumberjack:
                        case AchievementType.Miner:
                        case AchievementType.BeginnerHunter:
                        case AchievementType.Hunter:
                        case AchievementType.ProfessionalHunter:
                        case AchievementType.Workman:
                        case AchievementType.RabbitLover:
                            int achievementIncrement;
                            // Incremental achievements send only the gain not yet reported:
                            // ServerValue 30 and CurrentValue 45 sends 15 and records 45.
                            // ServerValue is advanced before the result is known, and the empty
                            // callback discards that result.
                            if (a.Value.ServerValue == 0)
                            {
                                var tmp = a.Value.CurrentValue;
                                a.Value.ServerValue = tmp;
                                achievementIncrement = tmp;
                            }
                            else
                            {
                                achievementIncrement = a.Value.CurrentValue - a.Value.ServerValue;
                                a.Value.ServerValue = a.Value.CurrentValue;
                            }

                            PlayGamesPlatform.Instance.IncrementAchievement(a.Value.GoolgeID, achievementIncrement, (bool success) => { });
                            break;
                        // The remaining types (Firemage, Watermage, Bowman, Richman) are reported
                        // complete only once CurrentValue reaches FinishValue. Below that, nothing
                        // is sent.
                        default:
                            string id = a.Value.GoolgeID;
                            if (a.Value.CurrentValue >= a.Value.FinishValue)
                                Social.ReportProgress(id, 100.00, (bool success) => { });
                            break;
                    }
                }
            }

        }

        void SendParseAchievements()
        {
            Debug.Log("SendParseAchievements()");
            // The PlayerPrefs key name is passed along with the progress.
            _gameManager.GameServerApi.SetAchievementsProgress(_achievementsDictionary, NOT_UPLOADED_ACHIEVEMENTS);
        }

        public void ShowUI()
        {
            // The cast requires the active social platform to be PlayGamesPlatform, otherwise it
            // throws InvalidCastException.
            if (!Social.localUser.authenticated)
                return;
            ((PlayGamesPlatform)Social.Active).ShowAchievementsUI();
        }

        public void Increment(AchievementType achievementType, int amount = 1)
        {
            _achievementsDictionary[achievementType].Increment(amount);
        }

        public void Unlock(AchievementType achievementType)
        {
            _achievementsDictionary[achievementType].Unlock();
        }

        public void ResetAchievements()
        {

        }

        public JSONObject GetSerializedJson()
        {
            JSONObject achievementObj = new JSONObject();

            // Keys are the enum names from ToString, which StringToAchivementType maps back when
            // FillData reads the snapshot.
            foreach (var at in _achievementsDictionary)
                achievementObj.AddField(at.Key.ToString(), at.Value.GetSerializedJson());

            return achievementObj;
        }

        public void SaveLocalAchievements()
        {
            // This also refreshes CurrentAchievementsString. PlayerPrefs.Save flushes the
            // encrypted snapshot to storage right away instead of waiting for the application to
            // quit.
            CurrentAchievementsString = GetSerializedJson().ToString();
            Debug.Log("SaveLocalAchievements : " + CurrentAchievementsString);
            PlayerPrefs.SetString(NOT_UPLOADED_ACHIEVEMENTS, AES.Encrypt(CurrentAchievementsString, "ACHIEVEMENTS_ENCRYPTION_KEY"));
            PlayerPrefs.Save();
        }

        public static AchievementType StringToAchivementType(string input)
        {
            // Unknown strings return None rather than throwing.
            switch (input)
            {
                case "Lumberjack":
                    return AchievementType.Lumberjack;
                case "Miner":
                    return AchievementType.Miner;
                case "Hunter":
                    return AchievementType.Hunter;
                case "BeginnerHunter":
                    return AchievementType.BeginnerHunter;
                case "ProfessionalHunter":
                    return AchievementType.ProfessionalHunter;
                case "Firemage":
                    return AchievementType.Firemage;
                case "Watermage":
                    return AchievementType.Watermage;
                case "Workman":
                    return AchievementType.Workman;
                case "Bowman":
                    return AchievementType.Bowman;
                case "Richman":
                    return AchievementType.Richman;
                case "RabbitLover":
                    return AchievementType.RabbitLover;
                default:
                    return AchievementType.None;
            }
        }


    }


}
