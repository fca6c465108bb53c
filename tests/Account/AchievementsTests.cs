/*
 * Drives the achievement and rating controllers of a booted game. Results are read back either
 * from the controller's serialized JSON or from the user's first Parse row. An upload is started
 * by calling `Init` again, as a logged-in boot would, and is then polled with `RunUntil` because
 * it finishes asynchronously. The signed-in test swaps `Social.Active` for a fake that records
 * reported ids, and restores the previous platform in `finally` so other tests see the usual one.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

namespace Tests.Account {
    // Achievements and leaderboards. Progress is kept in PlayerPrefs blobs until the next
    // login uploads them as Parse rows; Google Play is never signed in here, except where a test
    // puts its own signed-in platform in Social.Active (Unity's settable active platform).
    public class AchievementsTests : AccountTest {
        AchievementsController Achievements(GameManager game) => game.DataManager.SocialManager.AchievementsController;

        /// <summary>
        /// Takes the entry keyed by the enum name from the controller's serialized JSON. The
        /// assertions read fields such as `CurrentValue`, `Unlocked` and `ServerValue` from it.
        /// </summary>
        static JSONObject Saved(AchievementsController controller, AchievementType type) =>
            controller.GetSerializedJson()[type.ToString()];

        [Fact]
        public void LocalProgressIsUploadedAtLoginAndKeptForTheNextLaunch() {
            SeedLocalUser();
            GameManager game = BootToMainMenu();
            AchievementsController achievements = Achievements(game);
            achievements.Increment(AchievementType.Lumberjack, 5);
            achievements.Unlock(AchievementType.Firemage);
            achievements.SaveLocalAchievements();
            // The ratings are written straight into PlayerPrefs, encrypted with the same key
            // string the game must read them with, or the row checked at 395-396 never appears.
            PlayerPrefs.SetString("NotUploadedRatings",
                AES.Encrypt("{\"BestHunter\":7,\"BestMiner\":3}", "ENCRYPTION_KEY_PLACEHOLDER"));

            game.DataManager.SocialManager.Init(game);   // what the next boot does once logged in
            // `FirstRow` returns a default element (kind Undefined) while the user has no row, so
            // kind Object means that upload has landed.
            Assert.True(RunUntil(() => FirstRow(game, "Achievements").ValueKind == JsonValueKind.Object
                && FirstRow(game, "Ratings").ValueKind == JsonValueKind.Object, 5f));

            JsonElement row = FirstRow(game, "Achievements");
            Assert.Equal(5, row.GetProperty("Lumberjack").GetInt32());
            // An unlocked achievement with no counted progress is stored as 1 on the server row.
            Assert.Equal(1, row.GetProperty("Firemage").GetInt32());
            JsonElement ratings = FirstRow(game, "Ratings");
            Assert.Equal(7, ratings.GetProperty("BestHunter").GetInt32());
            Assert.Equal(3, ratings.GetProperty("BestMiner").GetInt32());

            // The saved `CurrentValue` of 5 after the reboot can only come from the uploaded row,
            // since the local blob is rebuilt at login.
            game = Reboot();   // the next launch goes on from the uploaded progress, not from 0
            Assert.Equal(5, (int)Saved(Achievements(game), AchievementType.Lumberjack)["CurrentValue"].n);
            Assert.Equal(3, game.DataManager.SocialManager.RatingsController.DeserializeRatingsToDict()[RatingType.BestMiner]);
        }

        [Fact]
        public void IncrementReachesAndUnlockForcesCompletion() {
            SeedLocalUser();
            AchievementsController achievements = Achievements(BootToMainMenu(waitForLogin: false));
            // Two steps leave BeginnerHunter locked, and one more call without an amount unlocks
            // it.
            achievements.Increment(AchievementType.BeginnerHunter, 2);
            Assert.False(Saved(achievements, AchievementType.BeginnerHunter)["Unlocked"].b);
            achievements.Increment(AchievementType.BeginnerHunter);
            Assert.True(Saved(achievements, AchievementType.BeginnerHunter)["Unlocked"].b);

            achievements.Unlock(AchievementType.Richman);
            Assert.True(Saved(achievements, AchievementType.Richman)["Unlocked"].b);
            // `Unlock` also raises the current value to the target, which is 100000 for Richman.
            Assert.Equal(100000, (int)Saved(achievements, AchievementType.Richman)["CurrentValue"].n);
        }

        [Fact]
        public void SignedInUploadReportsOnlyReachedAchievementsAndAdvancesServerValue() {
            var platform = new SignedInPlatform();
            ISocialPlatform previous = Social.Active;
            try {
                SeedLocalUser();
                GameManager game = BootToMainMenu();
                // Set after the boot, so the boot itself ran with the default platform and only
                // the explicit `Init` calls below see the signed-in one.
                Social.Active = platform;
                AchievementsController achievements = Achievements(game);
                achievements.Increment(AchievementType.Lumberjack, 5);
                achievements.SaveLocalAchievements();
                achievements.Init(game);              // first upload: ServerValue 0 -> 5
                Assert.True(RunUntil(() => FirstRow(game, "Achievements").ValueKind == JsonValueKind.Object, 5f));
                achievements.Increment(AchievementType.Lumberjack, 4);
                achievements.Unlock(AchievementType.Watermage);
                achievements.SaveLocalAchievements();
                achievements.Init(game);              // next upload: ServerValue 5 -> 9

                // Only the newly unlocked Watermage is reported. Lumberjack's progress, although
                // uploaded, is not sent to the platform.
                Assert.Equal(new[] { "ACHIEVEMENT_ID_WATERMAGE" }, platform.Reported);
                // `ServerValue` follows the uploads: 5 after the first, then 5 + 4 = 9 after the
                // second.
                Assert.Equal(9, (int)Saved(achievements, AchievementType.Lumberjack)["ServerValue"].n);
            } finally {
                Social.Active = previous;
            }
        }

        /// <summary>
        /// A fake that is both the platform and its own always-authenticated local user. Each
        /// `ReportProgress` call records the id and answers success.
        /// </summary>
        class SignedInPlatform : ISocialPlatform, ILocalUser {
            public readonly List<string> Reported = new List<string>();
            public ILocalUser localUser => this;
            public string userName => "tester";
            public bool authenticated => true;
            public void Authenticate(Action<bool> callback) => callback(true);
            public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
                Reported.Add(achievementID);
                callback(true);
            }
        }
    }
}
