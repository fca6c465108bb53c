// Builders for the account tests: a second boot on the same PlayerPrefs folder, and plain reads
// from the local Parse server.
using System;
using System.Net.Http;
using System.Text.Json;
using Assets.Scripts.Controllers;
using Tests.Support;
using UnityEngine;

namespace Tests.Account {
    public abstract class AccountTest : EngineTest {
        static readonly HttpClient Http = new HttpClient();

        /// <summary>The next launch: after one more frame (the game writes its local record in Update),
        /// the engine starts again on the same PlayerPrefs folder.</summary>
        protected static GameManager Reboot(bool waitForLogin = true) {
            EngineLoop.RunFrames(1);
            Tests.Support.Level.Relaunch();
            return BootToMainMenu(waitForLogin);
        }

        /// <summary>A plain GET on the Parse REST API with the user's session token.</summary>
        protected static JsonElement ServerGet(GameManager game, string path) {
            var request = new HttpRequestMessage(HttpMethod.Get, Environment.GetEnvironmentVariable("GAME_SERVER_URI") + path);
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
