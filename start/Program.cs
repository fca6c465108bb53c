// The start: sets the server settings, builds the core scene, runs frames until the game reaches
// the main menu with a logged-in user (or 30 s pass), prints what it reached, then quits.
using System;
using System.Diagnostics;
using System.Threading;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program {
    public static int Main() {
        // An already set GAME_SERVER_URI or GAME_TIME_URI is kept, and only a missing one gets the
        // local default, all before the scene is built.
        Environment.SetEnvironmentVariable("GAME_SERVER_URI", Environment.GetEnvironmentVariable("GAME_SERVER_URI") ?? "http://127.0.0.1:1337/parse/");
        Environment.SetEnvironmentVariable("GAME_TIME_URI", Environment.GetEnvironmentVariable("GAME_TIME_URI") ?? "http://127.0.0.1:1337/");
        GameManager game = CoreScene.Build();
        var clock = Stopwatch.StartNew();
        // Each pass runs one frame and sleeps 10 ms; the 30 s limit is measured on the wall clock,
        // so slow frames use it up sooner.
        while (clock.Elapsed.TotalSeconds < 30 && !Reached(game)) {
            EngineLoop.RunFrames(1);
            Thread.Sleep(10);
        }
        // Ten more frames run after the wait, whether it ended by reaching the menu or by timing
        // out.
        EngineLoop.RunFrames(10);
        var api = game.GameServerApi;
        Console.WriteLine("== start ==");
        // Each report line guards against a missing user or DataManager, so the report still
        // prints after a timeout.
        Console.WriteLine("user:       " + (api.User == null ? "none" : api.User.UserName + " (id " + api.User.Id + ", logged in: " + api.User.IsLoggedIn + ")"));
        Console.WriteLine("references: " + (game.DataManager != null && game.DataManager.ModelsData != null ? "loaded" : "not loaded"));
        Console.WriteLine("state:      " + game.CurrentGameState);
        Console.WriteLine("scene:      " + SceneManager.GetActiveScene().name);
        Console.WriteLine("money:      " + (game.DataManager != null ? game.GameMoney.GetMoneyAmount().ToString() : "-"));
        // Reached is checked again after the extra frames, so the exit code is 0 only if all its
        // conditions still hold then, and 1 otherwise.
        int code = Reached(game) ? 0 : 1;
        Application.Quit();
        Thread.Sleep(500);
        return code;
    }

    /// <summary>
    /// All three must hold: the main menu state, a user object, and that user logged in; the null
    /// check comes first, so IsLoggedIn is never read on a null user.
    /// </summary>
    static bool Reached(GameManager game) {
        return game.CurrentGameState == GameState.MainMenu && game.GameServerApi.User != null && game.GameServerApi.User.IsLoggedIn;
    }
}
