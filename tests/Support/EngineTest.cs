// Test support: each test starts on a clean stand-in engine with its own PlayerPrefs folder,
// and the game's two server addresses pointed at the local server (server/start.sh).
using System;
using System.IO;
using Assets.Scripts.Controllers;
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
        protected static bool RunUntil(Func<bool> condition, float seconds = 15f) {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition()) {
                if (clock.Elapsed.TotalSeconds > seconds) return false;
                EngineLoop.RunFrames(1);
                System.Threading.Thread.Sleep(2);
            }
            return true;
        }

        static long lastBootSecond;

        /// <summary>A new install names its account after the current second: two boots in one second would collide on the server.</summary>
        public static void AwaitFreshAccountName() {
            while (DateTimeOffset.UtcNow.ToUnixTimeSeconds() == lastBootSecond) System.Threading.Thread.Sleep(5);
            lastBootSecond = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>Job 1: the core scene as the start builds it, booted to the main menu (and, with the server up, a logged-in user).</summary>
        protected static GameManager BootToMainMenu(bool waitForLogin = true) {
            AwaitFreshAccountName();
            GameManager game = CoreScene.Build();
            RunUntil(() => game.CurrentGameState == GameState.MainMenu
                && (!waitForLogin || (game.GameServerApi.User != null && game.GameServerApi.User.IsLoggedIn)));
            return game;
        }
    }
}
