using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.MainManagers.ModelsManager;
using Assets.Scripts.Models;
using Assets.Scripts.Models.GameSettings;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Network;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;
using Xunit;

namespace Tests.Account {
    public class AccountTests : AccountTest {
        // The reference texts are read at boot and every catalogue is built from them.
        [Fact]
        public void BootLoadsReferencesAndBuildsEveryCatalogue() {
            SeedLocalUser();
            GameManager game = BootToMainMenu(waitForLogin: false);

            Assert.Equal(13, game.ReferencesManager.References.Count(r => !string.IsNullOrEmpty(r.Value)));
            var items = new JSONObject(game.ReferencesManager.References["Items"]);
            foreach (string section in items.keys.Where(k => k != "shop_items"))
                Assert.Equal(items[section].keys.OrderBy(k => k), ModelsData.Items[section].Keys.OrderBy(k => k));
            Assert.Equal(items["shop_items"].keys.OrderBy(k => k), ModelsData.ShopItems.Keys.OrderBy(k => k));
            var built = new HashSet<Type>(ModelsData.AllItems.Values.Select(i => i.GetType()).Concat(ModelsData.ShopItems.Values.Select(i => i.GetType())));
            // Every item class with a model reader of its own is built from the data.
            foreach (Type itemClass in typeof(ItemBase).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(ItemBase))
                && t.GetMethod("GetModel", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.DeclaredOnly) != null))
                Assert.Contains(itemClass, built);
            Assert.Contains("ios_default", ModelsData.GameSettingsPresets.Keys);
            Assert.NotEmpty(ModelsData.ProducerTemplates);
            Assert.NotNull(ModelsData.GameWorldData);
            var paths = new JSONObject(game.ReferencesManager.References["Paths"]);
            Assert.Equal(paths["prefabs"].keys.Count, GameResourcesManager.Paths.Count);
            Assert.Equal(paths["sounds"].keys.Count, GameResourcesManager.Sounds.Count);
            Assert.True(game.DataManager.CommonParameters.CommonGameCycleTime > 0);
        }

        // A first launch signs up an anonymous account and logs in; the next launch logs in
        // as the same user from the local record; the loader shows the user name.
        [Fact]
        public void FirstLaunchSignsUpAndNextLaunchLogsInAsSameUser() {
            GameManager first = BootToMainMenu();
            Assert.True(first.GameServerApi.User.IsLoggedIn);
            Assert.False(string.IsNullOrEmpty(first.GameServerApi.User.Id));
            Assert.True(PlayerPrefs.HasKey("RandomUserData"));
            string id = first.GameServerApi.User.Id, name = first.GameServerApi.User.UserName;

            GameManager second = Reboot();
            Assert.Equal(LoginRequestStatus.LoggedIn, second.GameServerApi.LoginStatus);
            Assert.Equal(id, second.GameServerApi.User.Id);
            Assert.Equal(name, second.DisplayManager.LoaderScreen.PlayerIdText.text);
        }

        // A name taken on the server (another install's, or the stored password no longer
        // matches): login answers 404, the server refuses to sign the name up again, so the game
        // signs up under a new name and logs in; the next launch logs in under that name.
        [Fact]
        public void TakenNameSignsUpUnderNewNameKeptForTheNextLaunch() {
            string taken = SeedLocalUser();
            GameManager first = BootToMainMenu();
            first.GameServerApi.User.Password = "changed1";
            first.GameServerApi.LocalUserData = first.GameServerApi.User.GetSerializedJson().ToString();

            GameManager second = Reboot();
            Assert.True(second.GameServerApi.User.IsLoggedIn);
            Assert.NotEqual(taken, second.GameServerApi.User.UserName);
            string id = second.GameServerApi.User.Id;

            GameManager third = Reboot();
            Assert.Equal(LoginRequestStatus.LoggedIn, third.GameServerApi.LoginStatus);
            Assert.Equal(id, third.GameServerApi.User.Id);
        }

        // Legacy balances ("FinInfo" holds the square, "PlayerCaps" the plain amount) are
        // added to the stored money once and then removed.
        [Theory]
        [InlineData("FinInfo", 12)]
        [InlineData("PlayerCaps", 12)]
        public void LegacyBalanceIsMergedOnce(string key, int expected) {
            SeedLocalUser("5");
            if (key == "FinInfo") PlayerPrefs.SetString(key, AES.Encrypt("49", ""));
            else PlayerPrefs.SetInt(key, 7);
            GameManager game = BootToMainMenu();
            Assert.Equal(expected, game.GameMoney.GetMoneyAmount());
            Assert.False(PlayerPrefs.HasKey(key));
            Assert.Contains("\"Money\":\"12\"", game.GameServerApi.LocalUserData);
            Assert.Equal("12", ServerGet(game, "users/" + game.GameServerApi.User.Id).GetProperty("Money").GetString());
        }

        // Money written through GameMoney goes into the local record and is read back on the
        // next launch; gains are logged as "<id>-<amount>" with ids that go on counting.
        [Fact]
        public void MoneyAndGainLogSurviveTheNextLaunch() {
            SeedLocalUser();
            GameManager game = BootToMainMenu();
            game.GameMoney.WriteMoney(100, 100);
            game.GameMoney.WriteMoney(130, 30);
            Assert.False(game.GameMoney.PayPrice(131));
            Assert.True(game.GameMoney.PayPrice(10));
            EngineLoop.RunFrames(1);

            game = Reboot();
            Assert.Equal(120, game.GameMoney.GetMoneyAmount());
            game.GameMoney.WriteMoney(125, 5);
            Assert.Equal(new[] { "0-100", "1-30", "2-5" }, game.GameServerApi.User.RealInAppAnalytics);
        }

        // UpdateMoney puts the amount into the server user's Money field.
        [Fact]
        public void UpdateMoneyStoresTheAmountOnTheServerUser() {
            GameManager game = BootToMainMenu();
            // The login's own update of the user (Money "0") lands first.
            Assert.True(RunUntil(() => ServerGet(game, "users/" + game.GameServerApi.User.Id).TryGetProperty("Money", out _), 5f));
            game.GameServerApi.UpdateMoney(37);
            Assert.True(RunUntil(() => ServerGet(game, "users/" + game.GameServerApi.User.Id).TryGetProperty("Money", out JsonElement money)
                && money.GetString() == "37", 5f));
        }

        // A user without settings gets the "ios_default" preset in the system language;
        // SendSettings stores the changed preset on the server user.
        [Fact]
        public void FirstRunSettingsComeFromPresetAndAreSentToServer() {
            GameManager game = BootToMainMenu();
            GameSettingsPreset preset = game.DataManager.SettingsManager.CurrentPreset;
            Assert.Equal(0.5f, preset.MusicVolume);
            Assert.Equal(SettingsManager.GetSystemLanguage(), preset.CurrentLanguage);
            // The login's own update of the user stores the preset on the server first.
            Assert.True(RunUntil(() => ServerGet(game, "users/" + game.GameServerApi.User.Id).TryGetProperty("Settings", out _), 5f));

            preset.MusicVolume = 0.25f;
            game.DataManager.SettingsManager.SendSettings();
            string settings = null;
            Assert.True(RunUntil(() => ServerGet(game, "users/" + game.GameServerApi.User.Id).TryGetProperty("Settings", out JsonElement field)
                && field.ValueKind == JsonValueKind.String && (settings = field.GetString()).Contains("0.25"), 5f));
            Assert.Equal(0.25f, new JSONObject(settings.Replace("\\", ""))["MusicVolume"].n);
        }

        // The clock comes from the Date header of the time address; the first-launch stamp
        // is written once, and not before the time has arrived.
        [Fact]
        public void ServerTimeFromDateHeaderAndFirstLaunchStampedOnce() {
            ServerTimeManager.CurrentServerTime = null;
            ServerTimeManager.SetFirstLaunchTime();
            Assert.False(PlayerPrefs.HasKey("FirstLaunchTime"));

            // The header is read the same on a device whose culture has another calendar.
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
            ServerTimeManager.GetServerTimeAsync();
            Assert.True(RunUntil(() => ServerTimeManager.CurrentServerTime != null, 5f));
            System.Globalization.CultureInfo.CurrentCulture = culture;
            Assert.InRange((ServerTimeManager.CurrentServerTime.Value - DateTime.Now).TotalMinutes, -2, 2);
            ServerTimeManager.SetFirstLaunchTime();
            string stamp = PlayerPrefs.GetString("FirstLaunchTime");
            Assert.True(DateTime.TryParse(stamp, out _));

            ServerTimeManager.CurrentServerTime = DateTime.Now.AddDays(3);
            ServerTimeManager.SetFirstLaunchTime();
            Assert.Equal(stamp, PlayerPrefs.GetString("FirstLaunchTime"));
        }

        // Errors and exceptions logged while the game runs are collected, other messages not;
        // the analytics session starts at boot.
        [Fact]
        public void ErrorsAreCollectedAndAnalyticsSessionStarts() {
            var log = new List<string>();
            Application.logMessageReceived += (message, stack, type) => log.Add(message);
            SeedLocalUser();
            GameManager game = BootToMainMenu(waitForLogin: false);
            int before = game.DataManager.GameErrors.Count;

            Debug.LogWarning("account test warning");
            Debug.LogError("account test error");
            new GameObject("Thrower").AddComponent<Thrower>();
            EngineLoop.RunFrames(1);

            List<GameErrorData> added = game.DataManager.GameErrors.Skip(before).ToList();
            Assert.Equal(new[] { LogType.Error, LogType.Exception }, added.Select(e => e.ErrorType));
            Assert.Equal("account test error", added[0].Condition);
            Assert.Contains(log, m => m.Contains("start_session"));
        }

        class Thrower : MonoBehaviour {
            void Update() { throw new InvalidOperationException("account test exception"); }
        }
    }
}
