// Test support: each test starts on a clean stand-in engine with its own PlayerPrefs folder,
// and the game's two server addresses pointed at the local server (server/start.sh).
using System;
using System.IO;
using Assets.Scripts.Controllers;
using Assets.Scripts.Network.Models;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Support {
    public abstract class EngineTest : IDisposable {
        public const string ServerUri = "http://127.0.0.1:1337/parse/";
        protected readonly string DataPath;

        static EngineTest() {
            if (Environment.GetEnvironmentVariable("GAME_SERVER_URI") == null)
                Environment.SetEnvironmentVariable("GAME_SERVER_URI", ServerUri);
            if (Environment.GetEnvironmentVariable("GAME_TIME_URI") == null)
                Environment.SetEnvironmentVariable("GAME_TIME_URI", "http://127.0.0.1:1337/");
            // The engine's Resources folder is looked up from the working folder upwards; built into another
            // artifacts folder, the tests would not find it from there.
            string root = RepositoryRoot();
            if (Directory.Exists(Path.Combine(root, "Resources"))) Directory.SetCurrentDirectory(root);
        }

        static string RepositoryRoot([System.Runtime.CompilerServices.CallerFilePath] string file = "")
            => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));

        protected EngineTest() {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
            EngineLoop.Reset();
            UnityEngine.Random.InitState(12345);
        }

        public virtual void Dispose() {
            Level.OnIslandBuilt = null;
            EngineLoop.Reset();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }

        /// <summary>Runs frames (pacing them a little, so the server's answers can arrive) until the condition holds.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds = 15f) {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition()) {
                if (clock.Elapsed.TotalSeconds > seconds) return false;
                EngineLoop.RunFrames(1);
                System.Threading.Thread.Sleep(2);
            }
            return true;
        }

        /// <summary>PlayerPrefs "RandomUserData" of an earlier launch, for a user the server does not know yet (a unique name):
        /// a boot that is not about the first launch takes no name from the current second, which a new install is named after.</summary>
        public static string SeedLocalUser(string money = "0") {
            string name = "acct" + Guid.NewGuid().ToString("N").Substring(0, 12);
            var user = new ParseUser(name, "Pw" + name.Substring(4, 8), 0);
            user.Money = AES.Encrypt(money, "YOUR_AES_KEY_16C");
            PlayerPrefs.SetString("RandomUserData", AES.Encrypt(user.GetSerializedJson().ToString(), "YOUR_LOCAL_DATA_KEY"));
            PlayerPrefs.Save();
            return name;
        }

        /// <summary>The core scene as the start builds it, booted to the main menu (and, with the server up, a logged-in user).</summary>
        protected static GameManager BootToMainMenu(bool waitForLogin = true) {
            GameManager game = CoreScene.Build();
            RunUntil(() => game.CurrentGameState == GameState.MainMenu
                && (!waitForLogin || (game.GameServerApi.User != null && game.GameServerApi.User.IsLoggedIn)));
            return game;
        }
    }
}
