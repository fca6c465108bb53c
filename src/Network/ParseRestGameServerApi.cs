/*
 * Runs a Parse-style REST game server client on one RestSharp client: account sign-up and login,
 * fields on the user record (settings, save, money, purchase histories), one per-user row in the
 * Ratings, Achievements and SocialIds classes, and the download of a references file. Initialize
 * must run first to build the client and keep the GameManager. A ParseUser model must exist
 * (CreateDefaultUserModel) before sign-up or login, since their callbacks write into User. Each
 * request goes out through ExecuteAsync, and its callback passes the response through
 * HandleSuccessResponse before it updates User, a cached object id, a controller on the
 * GameManager or the ReferencesLoader status. Once login marks User dirty, Update adds any server
 * bonus to the game money and stores the serialized model, encrypted, in PlayerPrefs through
 * LocalUserData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.MainManagers.GameReferences;
using Assets.Scripts.Models;
using Assets.Scripts.Network.Models;
using Assets.Scripts.Network.Models.ACL;
using Assets.Scripts.Tools.WorkWithFiles;
using RestSharp;
using UnityEngine;

namespace Assets.Scripts.Network
{
    /// <summary>
    /// A MonoBehaviour so that Unity calls Update every frame and OnApplicationQuit on exit; those
    /// two hooks save the user model locally and log out.
    /// </summary>
    public class ParseRestGameServerApi : MonoBehaviour
    {
        /// <summary>
        /// Field names on the user record and class names on the server; the strings must match the
        /// server schema exactly, since they become JSON keys and URL segments.
        /// </summary>
        private const string SETTINGS = "Settings";
        private const string SAVE_DATA = "SaveData";
        private const string RATINGS = "Ratings";
        private const string ACHIEVEMENTS = "Achievements";
        /// <summary>
        /// Each Ratings, Achievements and SocialIds row carries this field, and the where queries
        /// for those classes use it to find the current user's row.
        /// </summary>
        private const string USER_ID = "UserId";
        private const string MONEY = "Money";
        private const string REAL_IN_APP = "RealInAppHistory";
        private const string LOCAL_IN_APP = "LocalInAppHistory";
        /// <summary>
        /// PlayerPrefs key under which LocalUserData keeps its encrypted string.
        /// </summary>
        private const string RAND_USER_DATA = "RandomUserData";
        private const string SOCIAL_IDS = "SocialIds";

        /// <summary>
        /// The GAME_SERVER_URI environment variable overrides the default base URI. Every request
        /// path is relative to it, and LoadReferences cuts this prefix off file URLs.
        /// </summary>
        private static readonly string ApiBaseUri = Environment.GetEnvironmentVariable("GAME_SERVER_URI") ?? "http://203.0.113.10:1337/parse/oceanIsHome/";
        /// <summary>
        /// Sent in the X-Parse-Application-Id header of the requests below.
        /// </summary>
        private static readonly string ApplicationId = "YOUR_PARSE_APPLICATION_ID";

        private const string REFERENCES = "References";
        /// <summary>
        /// Field name used in the References where query to pick the row for the current build.
        /// </summary>
        private const string BUILD_VERSION = "buildVersion";

        private static ParseRestGameServerApi _instance;
        /// <summary>
        /// objectId of the user's Ratings row. While it is empty, SaveRatings queries the server
        /// first; once it is set, SaveRatings sends a PUT straight away.
        /// </summary>
        private string _ratingsId = string.Empty;
        private string _localUserData;
        private GameManager _gameManager;
        /// <summary>
        /// WriteItemsPurchases returns only once the counter is above 10, so counter values 0
        /// through 10 each allow one more write.
        /// </summary>
        private const int PurchasesLimit = 10;

        /// <summary>
        /// objectId of the user's Achievements row, starting as null; IsNullOrEmpty treats null the
        /// same as empty, so the first SetAchievementsProgress queries for it.
        /// </summary>
        private string _achievementsId;
        /// <summary>
        /// objectId of the user's SocialIds row, filled by SaveUserId's query the same way.
        /// </summary>
        public string _parseSocialObjId;

        private RestClient RestClient { set; get; }

        /// <summary>
        /// Set to Started when LogIn sends, UserNotFound on a 404, LoggedIn on a 200. Any other
        /// outcome leaves it at Started.
        /// </summary>
        public LoginRequestStatus LoginStatus { set; get; }

        public ParseUser User { get; set; }

        public Dictionary<string, string> SocialIds { get; set; }

        /// <summary>
        /// False after Initialize. The LogIn callback sets it true on every outcome except a 404,
        /// where it retries sign-up instead.
        /// </summary>
        public bool ReadyToPlay { set; get; }

        /// <summary>
        /// Must run before any request, because RestClient is null until then. RestSharp reads
        /// Timeout in milliseconds, so each request waits up to five seconds.
        /// </summary>
        public void Initialize(GameManager gameManager)
        {
            RestClient = new RestClient(ApiBaseUri);
            RestClient.Timeout = 5000;
            _gameManager = gameManager;
            ReadyToPlay = false;
        }

        public string LocalUserData
        {
            get
            {
                // Lazy load: decrypts the stored string on first read. When the key is absent the
                // result is null, so every later get checks PlayerPrefs again.
                if (string.IsNullOrEmpty(_localUserData))
                    _localUserData = PlayerPrefs.HasKey(RAND_USER_DATA)
                        ? AES.Decrypt(PlayerPrefs.GetString(RAND_USER_DATA), "YOUR_LOCAL_DATA_KEY")
                        : null;
                return _localUserData;
            }
            set
            {
                _localUserData = value;
                // Writes through on every set, encrypting first. PlayerPrefs.Save flushes it to
                // disk at once instead of waiting for Unity to do so.
                PlayerPrefs.SetString(RAND_USER_DATA, AES.Encrypt(_localUserData, "YOUR_LOCAL_DATA_KEY"));
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Stores the new credentials locally as "&lt;login&gt;;&lt;password&gt;" before signing
        /// up. User must already exist, because the sign-up callback writes User.Id.
        /// </summary>
        public void CreateRandomUser()
        {
            var login = GenerateUserName();
            var password = GeneratePassword();
            LocalUserData = string.Format("{0};{1}", login, password);
            SignUpAndLogin(login, password);
        }

        /// <summary>
        /// POSTs the credentials to users. On success it takes objectId and sessionToken from the
        /// reply and calls LogIn with that token, so LogIn keeps the sign-up token rather than the
        /// login reply's.
        /// </summary>
        public void SignUpAndLogin(string userName, string password)
        {
            RestRequest signUpRequest = new RestRequest("users", Method.POST);
            PrepareRequest(signUpRequest);

            var body = new JSONObject();
            body.AddField("username", userName);
            body.AddField("password", password);
            signUpRequest.AddParameter("application/json", body.ToString(), ParameterType.RequestBody);

			Debug.Log("request: SIGN_UP " + userName);
            RestClient.ExecuteAsync(signUpRequest, response =>
            {
                if (HandleSuccessResponse(response))
                {
					Debug.Log("response: SIGN_UP | "+response.StatusCode);
                    JSONObject obj = new JSONObject(response.Content, -2, false, false);
                    User.Id = MyJsonHelper.GetStringField(obj, "objectId", string.Empty);
                    LogIn(userName, password, MyJsonHelper.GetStringField(obj, "sessionToken", string.Empty));
                }
                else if (response.Content.Contains("\"code\":202"))
                {
                    ReGenerateUserAndPass();
                    SignUpAndLogin(User.UserName, User.Password);
                }
            });
        }

        /// <summary>
        /// Sends the credentials as parameters of a GET, which RestSharp puts in the query string.
        /// sessionToken is empty unless the call comes from a successful sign-up.
        /// </summary>
        public void LogIn(string userName, string password,string sessionToken="")
        {
            LoginStatus = LoginRequestStatus.Started;
            var request = new RestRequest("login", Method.GET);
            request.AddHeader("X-Parse-Application-Id", ApplicationId);
            if (!string.IsNullOrEmpty(sessionToken))
                request.AddHeader("X-Parse-Session-Token", sessionToken);
            request.AddParameter("username", userName, ParameterType.GetOrPost);
            request.AddParameter("password", password, ParameterType.GetOrPost);

            Debug.Log("request: LOG_IN " + userName);
            RestClient.ExecuteAsync(request, response =>
            {
                // checkStatusCode is false so that a completed 404 is not rejected here and can
                // fall through to the sign-up branch. That branch uses the User model's
                // credentials, not the arguments.
                if (HandleSuccessResponse(response, false))
                {
                    if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        LoginStatus = LoginRequestStatus.UserNotFound;
                        SignUpAndLogin(User.UserName, User.Password);
                    }
                    else if (response.StatusCode == HttpStatusCode.OK)
                    {
                        LoginStatus = LoginRequestStatus.LoggedIn;
                        var obj = new JSONObject(response.Content, -2, false, false);
                        User.Id = MyJsonHelper.GetStringField(obj, "objectId", string.Empty);
                        // Keeps the token from sign-up when one was passed, otherwise takes the
                        // one in the login reply; later requests send User.SessionToken.
                        User.SessionToken = !string.IsNullOrEmpty(sessionToken) ? sessionToken : MyJsonHelper.GetStringField(obj, "sessionToken", string.Empty);
                        User.UserAcl = new ACL(MyJsonHelper.GetDictStringObject(obj, "ACL"));
                        var bonus = MyJsonHelper.GetIntField(obj, "Bonus", 0);
						Debug.Log(string.Format("response: LOG_IN {0} Status: {1}", userName, response.StatusCode));
                        // A nonzero server Bonus is copied into User.Bonus and zeroed on the
                        // server, so the next login does not grant it again. Update then adds it
                        // to the game money.
                        if (bonus != 0)
                        {
                            User.Bonus = bonus;
                            ClearBonusOnServer();
                        }
                        // IsDirty is set after Bonus, so the next Update sees both the flag and
                        // the bonus and saves the model locally.
                        User.IsLoggedIn = true;
                        User.IsDirty = true;
                        // Pushes the model's server form back to the user record now that Id and
                        // SessionToken are set.
                        UpdateUserOnServer();
                        ReadyToPlay = true;
                    }
                    else
                        ReadyToPlay = true;
                }
                else
                    ReadyToPlay = true;
            });
        }

        /// <summary>
        /// Sends a literal {"Bonus":0} body. It relies on LogIn having set User.Id and
        /// User.SessionToken before calling it.
        /// </summary>
        private void ClearBonusOnServer()
        {
            RestRequest request = new RestRequest("users/" + User.Id, Method.PUT);
            request.AddHeader("X-Parse-Application-Id", ApplicationId);
            request.AddHeader("X-Parse-Session-Token", User.SessionToken);
            request.AddParameter("application/json", "{\"Bonus\":0}", ParameterType.RequestBody);
			Debug.Log("Clear bouns on Server");
            RestClient.ExecuteAsync(request, response =>
            {
                if (HandleSuccessResponse(response))
				Debug.Log("CLEAR BONUS | "+response.StatusCode);
            });
        }

        /// <summary>
        /// PUTs GetSerializedJsonToServer to the user record; success is only logged and does not
        /// change the model.
        /// </summary>
        private void UpdateUserOnServer()
        {
            var request = new RestRequest("users/" + User.Id, Method.PUT);
            request.AddHeader("X-Parse-Application-Id", ApplicationId);
            request.AddHeader("X-Parse-Session-Token", User.SessionToken);
			Debug.Log("request: UPDATE_USER userJson:"+User.GetSerializedJsonToServer());
            request.AddParameter("application/json", User.GetSerializedJsonToServer().ToString(), ParameterType.RequestBody);
            RestClient.ExecuteAsync(request, response =>
            {
                if (HandleSuccessResponse(response))
                    Debug.Log("response: UPDATE_USER "+response.StatusCode);
            });
        }

        /// <summary>
        /// Does nothing without a logged-in user. IsLoggedIn is cleared only when the logout
        /// request succeeds, so a failed request leaves the user marked as logged in.
        /// </summary>
        public void LogOut()
        {
            if (User == null || !User.IsLoggedIn) return;

            RestRequest request = new RestRequest("logout", Method.POST);
            request.AddHeader("X-Parse-Application-Id", ApplicationId);
            request.AddHeader("X-Parse-Session-Token", User.SessionToken);

            Debug.Log("request: LOG_OUT " + User.UserName);
            RestClient.ExecuteAsync(request, response =>
            {
                if (HandleSuccessResponse(response))
                {
                    Debug.Log("request: LOG_OUT " + response.StatusCode);
                    User.IsLoggedIn = false;
                }
            });
        }

        /// <summary>
        /// Returns the settings already loaded into the model; no request is made.
        /// </summary>
        public JSONObject GetSettings()
        {
            return User.Settings;
        }

        /// <summary>
        /// Requires a known Id and a logged-in user. The settings JSON is escaped and stored as a
        /// single string field, so {"a":"x/y"} is sent as {\"a\":\"x\/y\"}.
        /// </summary>
        public void SendSettings(JSONObject jSonObj)
        {
            if (string.IsNullOrEmpty(User.Id) || !User.IsLoggedIn) return;
            RestRequest request = new RestRequest("users/" + User.Id, Method.PUT);
            request.AddHeader("X-Parse-Application-Id", ApplicationId);
            request.AddHeader("X-Parse-Session-Token", User.SessionToken);

            var body = new JSONObject();
            body.AddField(SETTINGS, EscapeStringValue(jSonObj.ToString()));
            request.AddParameter("application/json", body.ToString(), ParameterType.RequestBody);

			Debug.Log("request: SEND_SETTINGS "+body);
            RestClient.ExecuteAsync(request, response =>
            {
                if (HandleSuccessResponse(response))
					Debug.Log("response: SEND_SETTINGS "+response.StatusCode);
            });
        }

        /// <summary>
        /// The save string is compressed with StringCompression before it goes into the SaveData
        /// parameter; LoadSavedGame reverses this.
        /// </summary>
        public void SaveGame(string saveData)
        {
            var request = new RestRequest("users/" + User.Id, Method.PUT);
            request.AddHeader("X-Parse-Application-Id", ApplicationId);
            request.AddHeader("X-Parse-Session-Token", User.SessionToken);
            request.AddHeader("Content-Type", "application/json");

            request.AddParameter(SAVE_DATA, StringCompression.Compress(saveData));

            Debug.Log("request: SAVE_GAME");
            RestClient.ExecuteAsync(request, response =>
            {
                if (HandleSuccessResponse(response))
					Debug.Log("response: SAVE_GAME "+response.StatusCode);
            });
        }

        /// <summary>
        /// Decompresses User.SaveData, which holds the compressed form that SaveGame sends.
        /// </summary>
        public string LoadSavedGame()
        {
            return StringCompression.Decompress(User.SaveData);
        }

        /// <summary>
        /// Without a cached row id, it first GETs the user's Ratings rows, caches the first
        /// objectId, then POSTs a new row when none exists or PUTs to the found one. With a cached
        /// id it PUTs directly.
        /// </summary>
        public void SaveRatings(Dictionary<RatingType, int> ratings, string deleteKey)
        {
            if (string.IsNullOrEmpty(User.Id) || !User.IsLoggedIn) return;

            if (string.IsNullOrEmpty(_ratingsId))
            {
                var getRatingsRequest = new RestRequest("classes/Ratings", Method.GET);
                getRatingsRequest.AddHeader("X-Parse-Application-Id", ApplicationId);
                getRatingsRequest.AddHeader("X-Parse-Session-Token", User.SessionToken);
                getRatingsRequest.AddParameter("where", "{\"UserId\":\"" + User.Id + "\"}");

                RestClient.ExecuteAsync(getRatingsRequest, getRatingsResponse =>
                {
                    if (HandleSuccessResponse(getRatingsResponse))
                    {
                        Debug.Log("response: GET_RATINGS "+getRatingsResponse.StatusCode);
                        JSONObject resultsArr = new JSONObject(getRatingsResponse.Content, -2, false, false);
                        JSONObject results = resultsArr["results"];
                        // Only the first matching row is used; any further rows for the same user
                        // are ignored.
                        if (results.IsArray)
                            if (results.list.Count != 0)
                                _ratingsId = MyJsonHelper.GetStringField(results.list[0], "objectId", string.Empty);
                    }
                    // This choice runs even when the lookup failed; _ratingsId then stays empty
                    // and a new row is POSTed.
                    string path;
                    Method method;
                    if (string.IsNullOrEmpty(_ratingsId))
                    {
                        method = Method.POST;
                        path = string.Format("classes/{0}", RATINGS);
                    }
                    else
                    {

                        path = string.Format("classes/{0}/{1}", RATINGS, _ratingsId);
                        method = Method.PUT;
                    }
                    SendRatings(path, method, ratings, deleteKey);
                });

                return;
            }
            SendRatings(string.Format("classes/{0}/{1}", RATINGS, _ratingsId), Method.PUT, ratings, deleteKey);
        }

        /// <summary>
        /// The body holds one field per RatingType, named by the enum's ToString, with its int
        /// value, plus UserId and an ACL, so the same body serves both create and update.
        /// </summary>
        private void SendRatings(string path, Method method, Dictionary<RatingType, int> ratings, string deleteKey)
        {
            RestRequest request = new RestRequest(path, method);
            request.AddHeader("X-Parse-Application-Id", ApplicationId);
            request.AddHeader("X-Parse-Session-Token", User.SessionToken);

            var body = new JSONObject();

            foreach (var oneRating in ratings)
                body.AddField(oneRating.Key.ToString(), oneRating.Value);

            body.AddField(USER_ID, User.Id);
            // The ACL gives the user's entry both flags true and the "*" wildcard entry only the
            // first flag. Its Serialize output becomes the row's ACL field.
            body.AddField("ACL", new ACL(new List<AccesPolicy>
                                        {
                                            new AccesPolicy(User.Id, true, true),
                                            new AccesPolicy("*", true, false)
                                        }).Serialize());

            request.AddParameter("application/json", body.ToString(), ParameterType.RequestBody);
            
			Debug.Log("request: SAVE_RATINGS");
            RestClient.ExecuteAsync(request, response =>
            {
                if (HandleSuccessResponse(response))
					Debug.Log("response: SAVE_RATINGS "+ response.StatusCode+response.ResponseUri);
            });
        }

        /// <summary>
        /// Fetches the user's Ratings row. It caches the row id, so the next SaveRatings PUTs
        /// directly, and hands the row's JSON text to RatingsController. A failed request sets that
        /// string to empty; a reply with no rows leaves it unchanged.
        /// </summary>
        public void GetAllRatings()
        {
            var getRatingsRequest = new RestRequest("classes/Ratings", Method.GET);
            getRatingsRequest.AddHeader("X-Parse-Application-Id", ApplicationId);
            getRatingsRequest.AddHeader("X-Parse-Session-Token", User.SessionToken);
            getRatingsRequest.AddParameter("where", "{\"UserId\":\"" + User.Id + "\"}");

			Debug.Log("request: GET_RATINGS");
			RestClient.ExecuteAsync(getRatingsRequest, response =>
            {
                if (HandleSuccessResponse(response))
                {
                    Debug.Log("response: GET_RATINGS "+response.StatusCode);
                    JSONObject resultsArr = new JSONObject(response.Content, -2, false, false);
                    JSONObject results = resultsArr["results"];
                    if (results.IsArray)
                        if (results.list.Count != 0)
                        {
                            _ratingsId = MyJsonHelper.GetStringField(results.list[0], "objectId", string.Empty);
                            _gameManager.DataManager.SocialManager.RatingsController.CurrentRatingsString =
                                results.list[0].ToString();
                        }
                }
                else
                    _gameManager.DataManager.SocialManager.RatingsController.CurrentRatingsString = string.Empty;
            });
        }

        /// <summary>
        /// Same lookup-then-create-or-update flow as SaveRatings, applied to the Achievements class
        /// and _achievementsId.
        /// </summary>
        public void SetAchievementsProgress(Dictionary<AchievementType, Achievement> achievements, string deleteKey)
        {
            if (string.IsNullOrEmpty(User.Id) || !User.IsLoggedIn) return;

            if (string.IsNullOrEmpty(_achievementsId))
            {
                var getAchievementsRequest = new RestRequest("classes/Achievements", Method.GET);
                getAchievementsRequest.AddHeader("X-Parse-Application-Id", ApplicationId);
                getAchievementsRequest.AddHeader("X-Parse-Session-Token", User.SessionToken);
                getAchievementsRequest.AddParameter("where", "{\"UserId\":\"" + User.Id + "\"}");
				Debug.Log("request: GET_ACHIV");

                RestClient.ExecuteAsync(getAchievementsRequest, response =>
                {
                    if (HandleSuccessResponse(response))
                    {
                        Debug.Log("response: GET_ACHIV "+response.StatusCode);
                        JSONObject resultsArr = new JSONObject(response.Content, -2, false, false);
                        JSONObject results = resultsArr["results"];
                        if (results.IsArray)
                            if (results.list.Count != 0)
                                _achievementsId = MyJsonHelper.GetStringField(results.list[0], "objectId", string.Empty);
                    }

                    Method method;
                    string path;
                    if (string.IsNullOrEmpty(_achievementsId))
                    {
                        method = Method.POST;
                        path = string.Format("classes/{0}", ACHIEVEMENTS);
                    }
                    else
                    {
                        method = Method.PUT;
                        path = string.Format("classes/{0}/{1}", ACHIEVEMENTS, _achievementsId);
                    }
                    SendAchievements(path, method, achievements, deleteKey);
                });

                return;
            }
            SendAchievements(string.Format("classes/{0}/{1}", ACHIEVEMENTS, _achievementsId), Method.PUT, achievements,
                             deleteKey);
        }

        /// <summary>
        /// Each AchievementType name becomes a field holding that achievement's CurrentValue,
        /// followed by UserId and the same ACL shape as ratings.
        /// </summary>
        private void SendAchievements(string path, Method method, Dictionary<AchievementType, Achievement> achievements,
                                      string deleteKey)
        {
            RestRequest request = new RestRequest(path, method);
            request.AddHeader("X-Parse-Application-Id", ApplicationId);
            request.AddHeader("X-Parse-Session-Token", User.SessionToken);

            Debug.Log("request: SET_ACHIVS");

            var achievementsObj = new JSONObject();
            foreach (var achiev in achievements)
                achievementsObj.AddField(achiev.Key.ToString(), achiev.Value.CurrentValue);

            achievementsObj.AddField(USER_ID, User.Id);
            achievementsObj.AddField("ACL", new ACL(new List<AccesPolicy>
                                                       {
                                                           new AccesPolicy(User.Id, true, true),
                                                           new AccesPolicy("*", true, false)
                                                       }).Serialize());
            Debug.Log(achievementsObj.ToString(true));
            request.AddParameter("application/json", achievementsObj.ToString(), ParameterType.RequestBody);

            RestClient.ExecuteAsync(request, response =>
            {
                if (HandleSuccessResponse(response))
					Debug.Log("response: SET_ACHIV "+response.StatusCode);
            });
        }

        /// <summary>
        /// Hands the whole reply, including its "results" wrapper, to AchievementsController and
        /// calls FillData. Unlike GetAllRatings it does not cache the row id, and on failure or no
        /// rows the controller is left untouched.
        /// </summary>
        public void GetAllAchievements()
        {
            var getAchievementsRequest = new RestRequest("classes/Achievements", Method.GET);
            getAchievementsRequest.AddHeader("X-Parse-Application-Id", ApplicationId);
            getAchievementsRequest.AddHeader("X-Parse-Session-Token", User.SessionToken);
            getAchievementsRequest.AddParameter("where", "{\"UserId\":\"" + User.Id + "\"}");
			Debug.Log("request: GET_ACHIV");

            RestClient.ExecuteAsync(getAchievementsRequest, response =>
            {
                if (HandleSuccessResponse(response))
                {
                    Debug.Log("response: GET_ACHIV "+response.StatusCode);
                    JSONObject resultsArr = new JSONObject(response.Content, -2, false, false);
                    JSONObject results = resultsArr["results"];
                    if (results.IsArray)
                        if (results.list.Count != 0)
                        {
                            _gameManager.DataManager.SocialManager.AchievementsController.CurrentAchievementsString =
                                resultsArr.ToString();
                            Debug.Log("ACHIEVEMENTS FROM SERVER: " + _gameManager.DataManager.SocialManager.AchievementsController.CurrentAchievementsString);
                            _gameManager.DataManager.SocialManager.AchievementsController.FillData();
                        }
                }
            });
        }

        /// <summary>
        /// The amount is sent as a string field, so GetMoney returns a string. EscapeStringValue
        /// leaves digits and '-' unchanged, so 250 is sent as "250".
        /// </summary>
        public void UpdateMoney(int capsData)
        {
            if (string.IsNullOrEmpty(User.Id) || !User.IsLoggedIn) return;
            var request = new RestRequest("users/" + User.Id, Method.PUT);
            request.AddHeader("X-Parse-Application-Id", ApplicationId);
            request.AddHeader("X-Parse-Session-Token", User.SessionToken);
            var json = new JSONObject();
            json.AddField(MONEY, EscapeStringValue(capsData.ToString()));
            request.AddParameter("application/json", json.ToString(), ParameterType.RequestBody);
            Debug.Log("request: UPDATE_MONEY");
            RestClient.ExecuteAsync(request, response =>
            {
                if (HandleSuccessResponse(response))
					Debug.Log("response: UPDATE_MONEY "+response.StatusCode);
            });
        }

        public string GetMoney()
        {
            return User.Money;
        }

        public List<string> GetRealInAppPurchaseHistory()
        {
            return User.RealInAppHistory;
        }

        /// <summary>
        /// Appends the transaction id to the history and sends the full list as the
        /// RealInAppHistory array. User.RealInAppHistory is assigned the list once the server
        /// accepts it.
        /// </summary>
        public void WriteMoneyPurchase(string transactionId)
        {
            if (string.IsNullOrEmpty(User.Id) || !User.IsLoggedIn) return;
            var list = GetRealInAppPurchaseHistory();
            list.Add(transactionId);
            var request = new RestRequest("users/" + User.Id, Method.PUT);
            request.AddHeader("X-Parse-Application-Id", ApplicationId);
            request.AddHeader("X-Parse-Session-Token", User.SessionToken);
            var json = new JSONObject();
            MyJsonHelper.AddListString(json, list, REAL_IN_APP);
            request.AddParameter("application/json", json.ToString(), ParameterType.RequestBody);
            Debug.Log("request: REAL_IN_APP_PURCHASE | " + json);
            RestClient.ExecuteAsync(request, response =>
            {
                if (HandleSuccessResponse(response))
                {
                    Debug.Log("response: REAL_IN_APP_PURCHASE "+response.StatusCode);
                    User.RealInAppHistory = list;
                }
            });
        }

        /// <summary>
        /// Records an item bought after an in-app purchase as
        /// "&lt;LastTransactionId&gt;-&lt;name&gt;", so transaction "t1" and item "gem" give
        /// "t1-gem". The entry is added locally before the request, and the whole LocalInAppHistory
        /// list is sent.
        /// </summary>
        public void WriteItemsPurchases(string name)
        {
            if (string.IsNullOrEmpty(User.Id) || !User.IsLoggedIn) return;
            // At a count of 10 the check passes and the count becomes 11; at 11 this returns
            // before anything is recorded.
            if (User.BoughtItemsAfterInApp > PurchasesLimit) return;
            User.BoughtItemsAfterInApp += 1;
            var historyItem = User.LastTransactionId + "-" + name;
            User.LocalInAppHistory.Add(historyItem);
            var request = new RestRequest("users/" + User.Id, Method.PUT);
            request.AddHeader("X-Parse-Application-Id", ApplicationId);
            request.AddHeader("X-Parse-Session-Token", User.SessionToken);
            var json = new JSONObject();
            MyJsonHelper.AddListString(json, User.LocalInAppHistory, LOCAL_IN_APP);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            Debug.Log("request: LOCAL_IN_APP_PURCHASE");
            RestClient.ExecuteAsync(request, response =>
            {
                if (HandleSuccessResponse(response))
                    Debug.Log("response: LOCAL_IN_APP_PURCHASE " + response.StatusCode);
            });
        }

        /// <summary>
        /// Same lookup-then-create-or-update flow as SaveRatings, for the user's SocialIds row,
        /// with the given id stored under GoogleId.
        /// </summary>
        public void SaveUserId(string id)
        {
            if (string.IsNullOrEmpty(User.Id) || !User.IsLoggedIn) return;

            if (string.IsNullOrEmpty(_parseSocialObjId))
            {
                var getIdsRequest = new RestRequest("classes/SocialIds", Method.GET);
                getIdsRequest.AddHeader("X-Parse-Application-Id", ApplicationId);
                getIdsRequest.AddHeader("X-Parse-Session-Token", User.SessionToken);
                getIdsRequest.AddParameter("where", "{\"UserId\":\"" + User.Id + "\"}");

                RestClient.ExecuteAsync(getIdsRequest, response =>
                {
                    if (HandleSuccessResponse(response))
                    {
                        JSONObject resultsArr = new JSONObject(response.Content, -2, false, false);
                        JSONObject results = resultsArr["results"];
                        if (results.IsArray)
                            if (results.list.Count != 0)
                            {
                                // Indexing the results object directly reaches the same first
                                // element as results.list[0].
                                var oneID = results[0];
                                _parseSocialObjId = MyJsonHelper.GetStringField(oneID, "objectId", string.Empty);
                            }
                    }

                    if (string.IsNullOrEmpty(_parseSocialObjId))
                        SendSocialId(string.Format("classes/{0}", SOCIAL_IDS), Method.POST, id);
                    else
                        SendSocialId(string.Format("classes/{0}/{1}", SOCIAL_IDS, _parseSocialObjId), Method.PUT, id);
                });

                return;
            }
            SendSocialId(string.Format("classes/{0}/{1}", SOCIAL_IDS, _parseSocialObjId), Method.PUT, id);
        }

        /// <summary>
        /// UserId and GoogleId are added as ordinary request parameters, not as a JSON body.
        /// </summary>
        private void SendSocialId(string path, Method method, string id)
        {
            RestRequest request = new RestRequest(path, method);
            request.AddHeader("X-Parse-Application-Id", ApplicationId);
            request.AddHeader("X-Parse-Session-Token", User.SessionToken);
            request.AddParameter(USER_ID, User.Id);
            request.AddParameter("GoogleId", id);
            Debug.Log("request:" + method + " SOCIAL_IDS");
            RestClient.ExecuteAsync(request, response =>
            {
                if (HandleSuccessResponse(response))
                    Debug.Log("response: SOCIAL_IDS " + response.StatusCode);
            });
        }

        /// <summary>
        /// Moves refsLoader through LoadingRefsInfo, RefsInfoReady, and then either RefsFileWritten
        /// when the versions match, or RefsFileLoading, RefsFileLoaded and RefsFileWritten when a
        /// new file is downloaded. RefsLoadFailed covers no matching row or a failed download.
        /// </summary>
        public void LoadReferences(int localRefVersion, GameManager gameManager, ReferencesLoader refsLoader)
        {
            var request = new RestRequest("classes/References", Method.GET);
            request.AddHeader("X-Parse-Application-Id", ApplicationId);
            // The build version goes in unquoted as a number, so 12 produces {"buildVersion":12 }.
            request.AddParameter("where", "{\"" + BUILD_VERSION + "\":" + gameManager.ReferencesManager.BuildVersion + " }");
            refsLoader.RefLoadStatus = RefLoadStatus.LoadingRefsInfo;
            Debug.Log("RefLoadStatus" + refsLoader.RefLoadStatus);
            RestClient.ExecuteAsync(request, response =>
            {
                if (HandleSuccessResponse(response))
                {
                    // Each status write is preceded by an Abort check, so a loader cancelled while
                    // a request is in flight stays at Abort.
                    if (refsLoader.RefLoadStatus == RefLoadStatus.Abort) return;
                    refsLoader.RefLoadStatus = RefLoadStatus.RefsInfoReady;
                    Debug.Log("RefLoadStatus" + refsLoader.RefLoadStatus);
                    Debug.Log("response: REFERENCES "+response.StatusCode);
                    JSONObject resultsArr = new JSONObject(response.Content, -2, false, false);
                    JSONObject results = resultsArr["results"];

                    if (results.IsArray)
                        if (results.list.Count != 0)
                        {
                            // The remote version comes from the first matching row, defaulting to
                            // 0 when the field is missing.
                            gameManager.ReferencesManager.RemoteRefVersion = MyJsonHelper.GetIntField(results.list[0], "version", 0);
                            // A download happens only when the versions differ. Equal versions
                            // jump straight to RefsFileWritten to signal that the local file is
                            // current.
                            if (localRefVersion != gameManager.ReferencesManager.RemoteRefVersion)
                            {
                                Debug.Log(string.Format("RefVersion: Local {0} != Remote {1}", localRefVersion, gameManager.ReferencesManager.RemoteRefVersion));
                                if (refsLoader.RefLoadStatus == RefLoadStatus.Abort) return;
                                refsLoader.RefLoadStatus = RefLoadStatus.RefsFileLoading;
                                Debug.Log("RefLoadStatus" + refsLoader.RefLoadStatus);
                                Dictionary<string, string> file = MyJsonHelper.GetDictStringString(results.list[0], "file");
                                // The file url must begin with the client's base URL. That prefix
                                // is cut off, so base + "files/refs.json" becomes
                                // "files/refs.json" and is requested through the same client.
                                var fileUri = file["url"].Remove(0, RestClient.BaseUrl.ToString().Length);
                                var fileRequest = new RestRequest(fileUri, Method.GET);
                                fileRequest.AddHeader("X-Parse-Application-Id", ApplicationId);
                                RestClient.ExecuteAsync(fileRequest, fileResponse =>
                                {
                                    if (HandleSuccessResponse(fileResponse))
                                    {
                                        if (refsLoader.RefLoadStatus == RefLoadStatus.Abort) return;
                                        refsLoader.RefLoadStatus = RefLoadStatus.RefsFileLoaded;
                                        Debug.Log("RefLoadStatus" + refsLoader.RefLoadStatus);
                                        // File.Create replaces any existing file at LocalRefsPath,
                                        // and the full raw response body is written into it.
                                        using (FileStream fs = File.Create(gameManager.ReferencesManager.LocalRefsPath))
                                            fs.Write(fileResponse.RawBytes, 0, fileResponse.RawBytes.Length);
                                        refsLoader.RefLoadStatus = RefLoadStatus.RefsFileWritten;
                                        Debug.Log("RefLoadStatus" + refsLoader.RefLoadStatus);
                                    }
                                    else
                                    {
                                        if (refsLoader.RefLoadStatus == RefLoadStatus.Abort) return;
                                        refsLoader.RefLoadStatus = RefLoadStatus.RefsLoadFailed;
                                        Debug.Log("RefLoadStatus" + refsLoader.RefLoadStatus);
                                    }
                                });
                            }
                            else
                            {
                                refsLoader.RefLoadStatus = RefLoadStatus.RefsFileWritten;
                                Debug.Log("RefLoadStatus" + refsLoader.RefLoadStatus);
                            }
                        }
                        else
                            refsLoader.RefLoadStatus = RefLoadStatus.RefsLoadFailed;
                }
            });
        }

        /// <summary>
        /// Doubles backslashes and puts a backslash before '/' and '"'; every other character is
        /// copied. a"b/c\ becomes a\"b\/c\\. A null value throws at value.Length.
        /// </summary>
        public static string EscapeStringValue(string value)
        {
            var sb = new StringBuilder(value.Length);
            foreach (var c in value)
            {
                switch (c)
                {
                    case '/':
                        sb.AppendFormat("{0}{1}", '\\', '/');
                        break;

                    case '\\':
                        sb.AppendFormat("{0}{0}", '\\');
                        break;

                    case '"':
                        sb.AppendFormat("{0}{1}", '\\', '"');
                        break;

                    default:
                        sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Whole seconds since the Unix epoch in UTC; the int cast drops the fraction, so 100.9
        /// seconds gives "100". Two calls within the same second return the same name.
        /// </summary>
        public string GenerateUserName()
        {
            var timeOffset = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            return ((int)timeOffset).ToString();
        }

        /// <summary>
        /// Builds an 8-character password with PassGenerator using the flags given.
        /// </summary>
        public string GeneratePassword()
        {
            return new PassGenerator(8, true, true, true, false).GeneratePassword();
        }

        /// <summary>
        /// Used only for sign-up. The revocable-session header asks the server for a revocable
        /// session token, which SignUpAndLogin passes to LogIn.
        /// </summary>
        private void PrepareRequest(RestRequest request)
        {
            request.AddHeader("X-Parse-Application-Id", ApplicationId);
            request.AddHeader("X-Parse-Revocable-Session", "1");
            request.AddHeader("Content-Type", "application/json");
        }

        public bool IsUserLoggedIn()
        {
            return User != null && User.IsLoggedIn;
        }

        /// <summary>
        /// Completed maps to the status-code check, or to true when checkStatusCode is false.
        /// Error, TimedOut and Aborted give false. Any other value, such as None, throws
        /// ArgumentOutOfRangeException inside the calling callback.
        /// </summary>
        private bool HandleSuccessResponse(IRestResponse response, bool checkStatusCode = true)
        {
            switch (response.ResponseStatus)
            {
                case ResponseStatus.Completed:
                    if (checkStatusCode)
                        return IsResponseStatusCodeOk(response);
                    return true;

                case ResponseStatus.Error:
                    return false;

                case ResponseStatus.TimedOut:
                    return false;

                case ResponseStatus.Aborted:
                    return false;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Accepts 100, 200, 201, 202, 302 and 402. Any other code, such as 404, is logged as an
        /// error with its body and URI, and the result is false.
        /// </summary>
        private bool IsResponseStatusCodeOk(IRestResponse response)
        {
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Continue
                || response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.Accepted
                || response.StatusCode == HttpStatusCode.Found || response.StatusCode == HttpStatusCode.PaymentRequired) //302,402
                return true;
            Debug.LogError(string.Format("response Completed: code = {0} {1}; message = {2}; URI = {3}", (int)response.StatusCode, response.StatusCode,
                                         response.Content,
                                         response.ResponseUri));
            return false;
        }

        /// <summary>
        /// Replaces User with a fresh model and new credentials. It must run before sign-up or
        /// login, whose callbacks write into User.
        /// </summary>
        public void CreateDefaultUserModel(int banned = 0)
        {
            Debug.Log("Create default user... banned: " + banned);
            var login = GenerateUserName();
            var password = GeneratePassword();
            User = new ParseUser(login, password, banned);
        }

        /// <summary>
        /// Keeps the same model and all its data, replacing only the credentials before a sign-up
        /// retry.
        /// </summary>
        public void ReGenerateUserAndPass()
        {
            Debug.Log("Regenerate login and pass with the same model");
            User.UserName = GenerateUserName();
            User.Password = GeneratePassword();
        }

        /// <summary>
        /// Clears IsDirty first, so each dirty mark is handled in exactly one frame.
        /// </summary>
        private void Update()
        {
            if (User == null || !User.IsDirty) return;

            User.IsDirty = false;
            if (User.Bonus != 0)
            {
                // Adds the bonus to the current amount, so 100 and a bonus of 50 give
                // WriteMoney(150, 50). Zeroing the bonus afterwards keeps it from being applied
                // again.
                var curAmount = _gameManager.GameMoney.GetMoneyAmount();
                _gameManager.GameMoney.WriteMoney(curAmount + User.Bonus, User.Bonus);
                User.Bonus = 0;
            }

            // The serialized model replaces whatever LocalUserData held, such as the
            // "<login>;<password>" string from CreateRandomUser, and is stored encrypted.
            var serializedModel = User.GetSerializedJson().ToString();
            Debug.LogWarning("serializedModel saved");
            LocalUserData = serializedModel;
        }

        /// <summary>
        /// Sends a logout request when the app quits, provided a user is logged in.
        /// </summary>
        private void OnApplicationQuit()
        {
            LogOut();
        }
    }
}
