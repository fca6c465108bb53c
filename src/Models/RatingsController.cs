/*
 * Keeps the player's leaderboard stats. It builds them as JSON from the save and the player's
 * stats, stores that JSON encrypted in PlayerPrefs until it is uploaded, and can turn it back into
 * a dictionary or into the player's stats model. Init must run first: it fills the maps from
 * rating type to leaderboard id. When a pending save exists and the server user is logged in, Init
 * also decrypts it into CurrentRatingsString and sends it to the game server and to the social
 * leaderboards. CurrentRatingsString is shared state, and the deserialize methods read whatever
 * SaveLocalRatings or Init last put there.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;


namespace Assets.Scripts.Models
{
    public class RatingsController : MonoBehaviour
    {
        private GameManager _gameManager;
        /// <summary>
        /// PlayerPrefs key that holds the encrypted ratings JSON not yet uploaded.
        /// </summary>
        private const string NOT_UPLOADED_RATINGS = "NotUploadedRatings";

        /// <summary>
        /// Leaderboard ids for the first map, which UpdateRating uses. The Ios constants below fill
        /// the second map.
        /// </summary>
        private const string DaysOnTheIsland = "LEADERBOARD_ID_DAYS_ON_THE_ISLAND";
        private const string BestHunter = "LEADERBOARD_ID_BEST_HUNTER";
        private const string BestMiner = "LEADERBOARD_ID_BEST_MINER";
        private const string BestWalker = "LEADERBOARD_ID_BEST_WALKER";
        private const string SkyscraperOwner = "LEADERBOARD_ID_SKYSCRAPER_OWNER";
        private const string BestFarmer = "LEADERBOARD_ID_BEST_FARMER";
        private const string BestDriver = "LEADERBOARD_ID_BEST_DRIVER";

        private const string DaysOnTheIslandIos = "days_on_the_island";
        private const string BestHunterIos = "best_hunter";
        private const string BestMinerIos = "best_miner";
        private const string BestWalkerIos = "best_walker";
        private const string SkyscraperOwnerIos = "skyscraper_owner";
        private const string BestFarmerIos = "best_farmer";
        private const string BestDriverIos = "best_driver";

        public string CurrentRatingsString { get; set; }

        private Dictionary<RatingType, string> _typeToIDictionary;
        private Dictionary<RatingType, string> _typeToIDictionaryIos;
        /// <summary>
        /// Checked together with social authentication before any social call.
        /// </summary>
        bool _enableRatings = true;

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;

            //ANDROID
            _typeToIDictionary = new Dictionary<RatingType, string>();
            _typeToIDictionary[RatingType.DaysOnTheIsland] = DaysOnTheIsland;
            _typeToIDictionary[RatingType.BestHunter] = BestHunter;
            _typeToIDictionary[RatingType.BestMiner] = BestMiner;
            _typeToIDictionary[RatingType.BestWalker] = BestWalker;
            _typeToIDictionary[RatingType.SkyscraperOwner] = SkyscraperOwner;
            _typeToIDictionary[RatingType.BestFarmer] = BestFarmer;
            _typeToIDictionary[RatingType.BestDriver] = BestDriver;

            //IOS
            _typeToIDictionaryIos = new Dictionary<RatingType, string>();
            _typeToIDictionaryIos[RatingType.DaysOnTheIsland] = DaysOnTheIslandIos;
            _typeToIDictionaryIos[RatingType.BestHunter] = BestHunterIos;
            _typeToIDictionaryIos[RatingType.BestMiner] = BestMinerIos;
            _typeToIDictionaryIos[RatingType.BestWalker] = BestWalkerIos;
            _typeToIDictionaryIos[RatingType.SkyscraperOwner] = SkyscraperOwnerIos;
            _typeToIDictionaryIos[RatingType.BestFarmer] = BestFarmerIos;
            _typeToIDictionaryIos[RatingType.BestDriver] = BestDriverIos;

            #region CHECK_LOCAL_RATINGS

            Debug.Log("PlayerPrefs.HasKey(NOT_UPLOADED_RATINGS) " + PlayerPrefs.HasKey(NOT_UPLOADED_RATINGS));

            // Both conditions are required. Without a logged-in user, the stored ratings stay in
            // PlayerPrefs for a later start.
            if (PlayerPrefs.HasKey(NOT_UPLOADED_RATINGS) && _gameManager.GameServerApi.User.IsLoggedIn)
            {
                string encryptedRatings = PlayerPrefs.GetString(NOT_UPLOADED_RATINGS);
                CurrentRatingsString = AES.Decrypt(encryptedRatings, "ENCRYPTION_KEY_PLACEHOLDER");
                Debug.Log("RATINGS FROM LOCAL"+CurrentRatingsString);
                // The decoded values go to the server first, then one by one to the social
                // leaderboards.
                Dictionary<RatingType, int> ratings = DeserializeRatingsToDict();
                SendParsePlayerRatings(ratings);
                SendSocialPlayerRatings(ratings);
            }
        }
        #endregion CHECK_LOCAL_RATINGS

        /// <summary>
        /// Builds the JSON, keeps its text in CurrentRatingsString and writes it encrypted under
        /// NOT_UPLOADED_RATINGS. PlayerPrefs is saved at once, so the pending upload is written to
        /// storage rather than held only in memory.
        /// </summary>
        public void SaveLocalRatings()
        {
           
            JSONObject ratings = _gameManager.DataManager.SocialManager.RatingsController.GetSerializedJson();
            CurrentRatingsString = ratings.ToString();
            Debug.Log("SaveLocalRatings : " + CurrentRatingsString);
            PlayerPrefs.SetString(NOT_UPLOADED_RATINGS, AES.Encrypt(CurrentRatingsString, "ENCRYPTION_KEY_PLACEHOLDER"));
            PlayerPrefs.Save();
        }

        private void SendSocialPlayerRatings(Dictionary<RatingType, int> ratings)
        {
            Debug.Log("SendSocialPlayerRatings()");
            foreach (KeyValuePair<RatingType, int> pair in ratings)
            {
                UpdateRating(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Skips the call when CurrentRatingsString is empty. Otherwise it passes the values to the
        /// server API together with the PlayerPrefs key name.
        /// </summary>
        private void SendParsePlayerRatings(Dictionary<RatingType, int> ratings)
        {
            if (!string.IsNullOrEmpty(CurrentRatingsString))
            {
                Debug.Log("SendParsePlayerRatings() " + CurrentRatingsString);
                _gameManager.GameServerApi.SaveRatings(ratings, NOT_UPLOADED_RATINGS);
            }
            else Debug.Log("SendParsePlayerRatings() is EMPTY");
        }

        public void ShowUI()
        {
            if (UnityEngine.Social.localUser.authenticated == false || _enableRatings == false)
                return;
        }

        /// <summary>
        /// Init maps every RatingType member, so this lookup throws only if it runs before Init, or
        /// for a new member not added to the map.
        /// </summary>
        public void UpdateRating(RatingType ratingType, int score = 1)
        {
            Increment(_typeToIDictionary[ratingType], score);
        }

        /// <summary>
        /// Returns at once when the local social user is not authenticated or ratings are disabled.
        /// </summary>
        private void Increment(string ratingId, int score = 1)
        {
            if (UnityEngine.Social.localUser.authenticated == false || _enableRatings == false)
                return;
        }

        public JSONObject GetSerializedJson()
        {
            var playerSave = _gameManager.DataManager.SaveLoadManager.GameWorldSaveModel.PlayerSaveModel;
            var commonGameCycleTime = _gameManager.DataManager.CommonParameters.CommonGameCycleTime;
            // Counts whole in-game days by removing the remainder before dividing. With 250
            // seconds played and a 100-second cycle: (250 - 50) / 100 = 2 days.
            int daysOnTheIsland = Mathf.FloorToInt((playerSave.TotalSecondsPlayed - playerSave.TotalSecondsPlayed % commonGameCycleTime) /
                                                   commonGameCycleTime);

            var currentPlayerStats = _gameManager.LevelManager.Player.PlayerStatsController.Ratings;
            JSONObject statsSave = new JSONObject();
            // Field names are the RatingType member names, so renaming a member makes values
            // stored earlier read back as 0.
            statsSave.AddField(RatingType.DaysOnTheIsland.ToString(), daysOnTheIsland);
            statsSave.AddField(RatingType.BestHunter.ToString(), currentPlayerStats.PlayerHunted);
            statsSave.AddField(RatingType.BestMiner.ToString(), currentPlayerStats.PlayerMined);
            // Walk and drive distances are floored to whole numbers, so their fractions are lost
            // in a save and load.
            statsSave.AddField(RatingType.BestWalker.ToString(), Mathf.FloorToInt(currentPlayerStats.PlayerWalked));
            statsSave.AddField(RatingType.SkyscraperOwner.ToString(), currentPlayerStats.PlayerBuilded);
            statsSave.AddField(RatingType.BestFarmer.ToString(), currentPlayerStats.PlayerFarmed);
            statsSave.AddField(RatingType.BestDriver.ToString(), Mathf.FloorToInt(currentPlayerStats.PlayerDrived));

            return statsSave;
        }

        /// <summary>
        /// An empty CurrentRatingsString gives an empty dictionary. Otherwise all seven types are
        /// present, and any missing field takes the default 0 passed to GetIntField.
        /// </summary>
        public Dictionary<RatingType, int> DeserializeRatingsToDict()
        {
            Dictionary<RatingType, int> ratings = new Dictionary<RatingType, int>();
            if (!string.IsNullOrEmpty(CurrentRatingsString))
            {
                Debug.Log("DeserializeRatingsToDict(): " + CurrentRatingsString);
                JSONObject statsSaveJson = new JSONObject(CurrentRatingsString);
                ratings.Add(RatingType.DaysOnTheIsland, MyJsonHelper.GetIntField(statsSaveJson, RatingType.DaysOnTheIsland.ToString(), 0));
                ratings.Add(RatingType.BestHunter, MyJsonHelper.GetIntField(statsSaveJson, RatingType.BestHunter.ToString(), 0));
                ratings.Add(RatingType.BestMiner, MyJsonHelper.GetIntField(statsSaveJson, RatingType.BestMiner.ToString(), 0));
                ratings.Add(RatingType.BestWalker, MyJsonHelper.GetIntField(statsSaveJson, RatingType.BestWalker.ToString(), 0));
                ratings.Add(RatingType.SkyscraperOwner, MyJsonHelper.GetIntField(statsSaveJson, RatingType.SkyscraperOwner.ToString(), 0));
                ratings.Add(RatingType.BestFarmer, MyJsonHelper.GetIntField(statsSaveJson, RatingType.BestFarmer.ToString(), 0));
                ratings.Add(RatingType.BestDriver, MyJsonHelper.GetIntField(statsSaveJson, RatingType.BestDriver.ToString(), 0));
            }
            else Debug.Log("DeserializeRatingsToDict(): is EMPTY");

            return ratings;
        }

        /// <summary>
        /// Days on the island is not restored, because GetSerializedJson derives it from total play
        /// time. An empty string resets every stat to zero, so loading with nothing stored clears
        /// the earlier values.
        /// </summary>
        public void DeserializeRatingsToModel()
        {
            var player = _gameManager.LevelManager.Player;
            if (!string.IsNullOrEmpty(CurrentRatingsString))
            {
                Debug.Log("DeserializeRatingsToModel(): " + CurrentRatingsString);
                JSONObject statsSaveJson = new JSONObject(CurrentRatingsString);
                player.PlayerStatsController.Ratings.PlayerHunted = MyJsonHelper.GetIntField(statsSaveJson, RatingType.BestHunter.ToString(), 0);
                player.PlayerStatsController.Ratings.PlayerMined = MyJsonHelper.GetIntField(statsSaveJson, RatingType.BestMiner.ToString(), 0);
                player.PlayerStatsController.Ratings.PlayerWalked = MyJsonHelper.GetIntField(statsSaveJson, RatingType.BestWalker.ToString(), 0);
                player.PlayerStatsController.Ratings.PlayerBuilded = MyJsonHelper.GetIntField(statsSaveJson, RatingType.SkyscraperOwner.ToString(), 0);
                player.PlayerStatsController.Ratings.PlayerFarmed = MyJsonHelper.GetIntField(statsSaveJson, RatingType.BestFarmer.ToString(), 0);
                player.PlayerStatsController.Ratings.PlayerDrived = MyJsonHelper.GetIntField(statsSaveJson, RatingType.BestDriver.ToString(), 0);
            }
            else
            {
                Debug.Log("DeserializeRatingsToModel(): is EMPTY");
                player.PlayerStatsController.Ratings.PlayerHunted = 0;
                player.PlayerStatsController.Ratings.PlayerMined = 0;
                player.PlayerStatsController.Ratings.PlayerWalked = 0f;
                player.PlayerStatsController.Ratings.PlayerBuilded = 0;
                player.PlayerStatsController.Ratings.PlayerFarmed = 0;
                player.PlayerStatsController.Ratings.PlayerDrived = 0f;
            }
        }
    }
}
