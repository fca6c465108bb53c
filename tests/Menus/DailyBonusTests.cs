using System;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.GiveawaySystem;
using Assets.Scripts.Controllers.MainManagers;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Menus {
    /// <summary>The daily bonus. The panel has no opener in the game: the test opens it the way a dialog is initialised.</summary>
    public class DailyBonusTests : EngineTest {
        /// <summary>The span since first launch is kept for the whole run of the program; each test is a new run.</summary>
        static void ForgetTimeSinceFirstLaunch() =>
            typeof(ServerTimeManager).GetField("_timeSpanFromFirstLaunch", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

        /// <summary>An install first launched this many days ago (what GameTimeController stores), the clock at now.</summary>
        static void FirstLaunchedDaysAgo(double days) {
            ForgetTimeSinceFirstLaunch();
            ServerTimeManager.CurrentServerTime = DateTime.Now;
            PlayerPrefs.SetString("FirstLaunchTime", DateTime.Now.AddDays(-days).ToString());
            PlayerPrefs.Save();
        }

        public override void Dispose() {
            ForgetTimeSinceFirstLaunch();
            base.Dispose();
        }

        [Fact]
        public void ClaimOnDayOneGivesTheGiftAndIsRememberedAtTheNextCheck() {
            FirstLaunchedDaysAgo(1.5);
            GameManager game = MenuScene.Boot();
            var giveaway = game.DataManager.GiveawayManager;
            Assert.True(giveaway.DailyBonusAvailable);

            var panel = MenuScene.DailyBonusPanel(game, 5);
            panel.Init(game);
            Assert.True(panel.BonusPanels[0].GetBonusButton.activeSelf);
            Assert.False(panel.BonusPanels[1].GetBonusButton.activeSelf);
            Assert.Equal("15", panel.BonusPanels[0].GiftLabel.text);
            int before = game.GameMoney.GetMoneyAmount();

            UICamera.Click(panel.BonusPanels[0].GetBonusButton);
            Assert.Equal(before + 15, game.GameMoney.GetMoneyAmount());
            Assert.True(panel.BonusPanels[0].TakenMarker.activeSelf);
            EngineLoop.RunFrames(40);                        // closes 1.2 s after the claim
            Assert.True(panel == null);

            giveaway.CheckDailyBonus();                      // as the next menu load does
            Assert.Equal(5, giveaway.DailyBonusesModels.Count);
            Assert.Equal(DailyBonusState.Taked, giveaway.DailyBonusesModels.Single(b => b.Day == 1).State);
            Assert.DoesNotContain(giveaway.DailyBonusesModels, b => b.State == DailyBonusState.Now);
        }

        [Fact]
        public void AfterOneClaimTheNextDayIsOfferedUntilAllAreTaken() {
            FirstLaunchedDaysAgo(2.5);
            PlayerPrefs.SetString("TakedDailyBonus", "1");
            GameManager game = MenuScene.Boot();
            var giveaway = game.DataManager.GiveawayManager;
            Assert.True(giveaway.DailyBonusAvailable);
            Assert.Equal(DailyBonusState.Now, giveaway.DailyBonusesModels.Single(b => b.Day == 2).State);

            PlayerPrefs.SetString("TakedDailyBonus", "1|2|3|4|5");
            giveaway.CheckDailyBonus();
            Assert.False(giveaway.DailyBonusAvailable);
        }

        [Fact]
        public void NoBonusBeforeTheFirstFullDay() {
            FirstLaunchedDaysAgo(0.5);
            GameManager game = MenuScene.Boot();
            Assert.False(game.DataManager.GiveawayManager.DailyBonusAvailable);
            Assert.Empty(game.DataManager.GiveawayManager.DailyBonusesModels);
        }
    }
}
