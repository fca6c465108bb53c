// Builders for the account tests: a stored local user record (as a previous launch leaves it),
// a second boot on the same PlayerPrefs folder, and plain reads from the local Parse server.
using System;
using System.Net.Http;
using System.Text.Json;
using Assets.Scripts.Controllers;
using Assets.Scripts.Network.Models;
using Assets.Scripts.Tools.WorkWithFiles;
using Tests.Support;
using UnityEngine;

namespace Tests.Account {
    public abstract class AccountTest : EngineTest {
        static readonly HttpClient Http = new HttpClient();

        /// <summary>PlayerPrefs "RandomUserData" of an earlier launch, for a user the server does not know yet (a unique name).</summary>
        protected static string SeedLocalUser(string money = "0") {
            string name = "acct" + Guid.NewGuid().ToString("N").Substring(0, 12);
            var user = new ParseUser(name, "Pw" + name.Substring(4, 8), 0);
            user.Money = AES.Encrypt(money, "YOUR_AES_KEY_16C");
            PlayerPrefs.SetString("RandomUserData", AES.Encrypt(user.GetSerializedJson().ToString(), "YOUR_LOCAL_DATA_KEY"));
            PlayerPrefs.Save();
            return name;
        }


        /// <summary>The next launch: the engine starts again on the same PlayerPrefs folder.</summary>
        protected static GameManager Reboot(bool waitForLogin = true) {
            Tests.Support.Level.Relaunch();
            return BootToMainMenu(waitForLogin);
        }

        /// <summary>A plain GET on the Parse REST API with the user's session token.</summary>
        protected static JsonElement ServerGet(GameManager game, string path) {
            var request = new HttpRequestMessage(HttpMethod.Get, ServerUri + path);
            request.Headers.Add("X-Parse-Application-Id", "YOUR_PARSE_APPLICATION_ID");
            request.Headers.Add("X-Parse-Session-Token", game.GameServerApi.User.SessionToken);
            HttpResponseMessage response = Http.Send(request);
            return JsonDocument.Parse(response.Content.ReadAsStringAsync().Result).RootElement;
        }

        protected static JsonElement FirstRow(GameManager game, string className) {
            string where = Uri.EscapeDataString("{\"UserId\":\"" + game.GameServerApi.User.Id + "\"}");
            JsonElement results = ServerGet(game, "classes/" + className + "?where=" + where).GetProperty("results");
            return results.GetArrayLength() > 0 ? results[0] : default(JsonElement);
        }
    }
}
