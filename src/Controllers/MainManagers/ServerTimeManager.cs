/*
 * Fetches the current time from an HTTP server's Date header and keeps it as static state, along
 * with a first-launch time stored in PlayerPrefs. GetServerTimeAsync must finish before the other
 * calls yield anything. Until CurrentServerTime is set, SetFirstLaunchTime writes nothing and both
 * time-span methods return null.
 */
using RestSharp;
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Assets.Scripts.Controllers.MainManagers {
    public class ServerTimeManager {

        public static DateTime? CurrentServerTime { get; set; }
        public static DateTime? FirstLaunchTime { get; set; }
        private static String LAST_LAUNCH_TIME = "LastLaunchTime";
        public static RestClient Client { get; set; }
        private static TimeSpan? _timeSpanFromFirstLaunch;

        static ServerTimeManager() {
            // The base URL comes from the GAME_TIME_URI environment variable when it is set,
            // otherwise from the fallback; requests give up after 5000 ms.
            Client = new RestClient(Environment.GetEnvironmentVariable("GAME_TIME_URI") ?? "http://www.google.com/") { Timeout = 5000 };
        }

        /// <summary>
        /// Written only once per install, once the server time has arrived.
        /// </summary>
        public static void SetFirstLaunchTime() {
            if (!PlayerPrefs.HasKey("FirstLaunchTime") && CurrentServerTime != null) {
                Debug.Log("SET FIRST LAUNCH TIME - " + CurrentServerTime);
                // Stored with DateTime's default ToString format, which GetFirstLaunchTime parses
                // back with a plain TryParse.
                PlayerPrefs.SetString("FirstLaunchTime", CurrentServerTime.ToString());
                PlayerPrefs.Save();
            }
        }

        public static TimeSpan? GetTimeSpanFromFirstLaunch() {
            // The first non-null span is cached and returned from then on, even if
            // CurrentServerTime changes later. A null result is not cached, so later calls try
            // again.
            if (_timeSpanFromFirstLaunch == null) {
                var firstLaunchTime = GetFirstLaunchTime();
                if (firstLaunchTime != null && CurrentServerTime != null) {
                    _timeSpanFromFirstLaunch = CurrentServerTime - firstLaunchTime;
                    Debug.Log(_timeSpanFromFirstLaunch);
                    return _timeSpanFromFirstLaunch;
                }
                return null;
            }
            return _timeSpanFromFirstLaunch;
        }

        public static void GetServerTimeAsync() {
            var request = new RestRequest(Method.GET);
            // The callback runs when the response arrives; a missing Date header leaves
            // CurrentServerTime unchanged.
            Client.ExecuteAsync(request, response => {
                DateTime currentTime = new DateTime();
                Parameter timeOnServerObj = response.Headers.FirstOrDefault(x => x.Name == "Date");
                if (timeOnServerObj == null || timeOnServerObj.Value == null) return;
                // Quotes are stripped and the value is parsed with the invariant culture, matching
                // the format of an HTTP Date header.
                DateTime.TryParse(timeOnServerObj.Value.ToString().Replace("\"", string.Empty), CultureInfo.InvariantCulture, DateTimeStyles.None, out currentTime);
                CurrentServerTime = currentTime;
                Debug.Log("GOT Google TIME");
            });
        }

        public static TimeSpan? GetTimeSpanFromLastLaunch() {
            var lastLaunchTime = GetLastLaunchTime();
            // Subtracting nullable DateTimes gives null when either time is missing.
            return CurrentServerTime - lastLaunchTime;
        }

        private static DateTime? GetFirstLaunchTime() {
            if (PlayerPrefs.HasKey("FirstLaunchTime")) {
                String timeString = PlayerPrefs.GetString("FirstLaunchTime");
                DateTime parsedTime;
                if (DateTime.TryParse(timeString, out parsedTime))
                    return parsedTime;
                // An unparsable stored value yields null, just as a missing key does.
                return null;
            }
            return null;
        }

        private static DateTime? GetLastLaunchTime() {
            if (PlayerPrefs.HasKey(LAST_LAUNCH_TIME)) {
                var timeString = PlayerPrefs.GetString(LAST_LAUNCH_TIME);
                if (!string.IsNullOrEmpty(timeString)) {
                    DateTime parsedTime;
                    DateTime.TryParse(timeString, out parsedTime);
                    return parsedTime;
                }
                return null;
            }
            return null;
        }
    }
}
