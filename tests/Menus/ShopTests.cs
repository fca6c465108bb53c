/*
 * Tests the shop dialog opened from the main menu, where only coin packs are listed. A buy click
 * goes to the test store, which declines it. SimulatePaidPurchaseForTest then delivers a paid
 * purchase. Ads are driven by Advertisement.SetReadyForTest, which Dispose resets so a ready ad
 * does not carry into the next test. Slots are found by their slot_N names, and warnings by their
 * exact type.
 */
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.UI.MainMenuUi.MainMenuDialogs;
using Assets.Scripts.UI.ShopUi;
using Tests.Support;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests.Menus {
    /// <summary>The shop dialog as the main menu holds it: coin packs only.</summary>
    public class ShopTests : EngineTest {
        static UiNewShopView OpenShop(GameManager game) =>
            (UiNewShopView)game.DisplayManager.ShowDialogView("IngameShopDialogView");

        /// <summary>
        /// Coin slots are named slot_0 to slot_3. Single throws if the named slot is absent.
        /// </summary>
        static ShopIapSlotController Slot(UiNewShopView shop, int index) =>
            shop.CategoriesRoot.GetComponentsInChildren<ShopIapSlotController>(true).Single(s => s.name == "slot_" + index);

        /// <summary>
        /// The exact-type check keeps a UiConfirmDialogView, which derives from
        /// UiWarningDialogView, from matching. LastOrDefault returns the newest warning, or null
        /// when there is none.
        /// </summary>
        static UiWarningDialogView Warning(GameManager game) =>
            game.DisplayManager.GetCurrentScreenView().OpenedDialogViews.OfType<UiWarningDialogView>().LastOrDefault(d => d.GetType() == typeof(UiWarningDialogView));

        public override void Dispose() {
            Advertisement.SetReadyForTest(false, ShowResult.Failed);
            base.Dispose();
        }

        [Fact]
        public void CoinPackAnsweredUnpaidGivesNothingPaidGivesCoinsRichmanAndServerHistory() {
            GameManager game = MenuScene.Boot(login: true);
            var shop = OpenShop(game);
            // The main camera is off while the shop is open and must be back on after the close
            // button.
            Assert.False(game.DisplayManager.CurrentMainCamera.enabled);
            Assert.Equal(4, shop.CategoriesRoot.GetComponentsInChildren<ShopIapSlotController>(true).Length);
            Assert.False(shop.MainCategoryButton.activeSelf);     // item categories are for the islands only
            int before = game.GameMoney.GetMoneyAmount();

            UICamera.Click(Slot(shop, 3).BuyButton.gameObject);  // the 100000 pack; billing declines
            Assert.Equal(before, game.GameMoney.GetMoneyAmount());

            UnityPurchasing.SimulatePaidPurchaseForTest("coins_100000", "tx-test-1");
            Assert.Equal(before + 100000, game.GameMoney.GetMoneyAmount());
            Assert.Equal((before + 100000).ToString(), shop.MoneyBalanceLabel.text);
            var achievements = game.DataManager.SocialManager.AchievementsController.GetSerializedJson();
            Assert.True(achievements["Richman"]["Unlocked"].b);
            // The transaction id reaches the user's purchase history on the server asynchronously,
            // hence the polling.
            Assert.True(RunUntil(() => game.GameServerApi.User.RealInAppHistory.Contains("tx-test-1")));

            UICamera.Click(shop.CloseWindowButton);
            Assert.True(game.DisplayManager.CurrentMainCamera.enabled);
        }

        [Fact] // Bonus over the first pack's price, rounded up to 5; none for a pack priced in proportion
        public void CoinPackLabelsShowBonusOverTheFirstPackRoundedUpToFive() {
            GameManager game = MenuScene.Boot();
            MenuScene.SetStorePrice("coins_100", 1m);
            MenuScene.SetStorePrice("coins_600", 6m);      // in proportion: no bonus
            MenuScene.SetStorePrice("coins_1500", 12m);    // 1500 where 1200 is regular: +25 %
            MenuScene.SetStorePrice("coins_100000", 100m); // 100000 where 10000 is regular: +900 %
            var shop = OpenShop(game);

            // Pack 0 is the price reference and pack 1 is priced in proportion to it, so neither
            // shows a bonus label.
            Assert.False(Slot(shop, 0).PlusPercentLabel.enabled);
            Assert.False(Slot(shop, 1).PlusPercentLabel.enabled);
            Assert.Equal("+25%", Slot(shop, 2).PlusPercentLabel.text);
            Assert.Equal("1200", Slot(shop, 2).RegularAmountLabel.text);
            Assert.Equal("+900%", Slot(shop, 3).PlusPercentLabel.text);
            // The buy label is the store's price string followed by the currency code set by
            // SetStorePrice.
            Assert.Equal("12.00 USD", Slot(shop, 2).BuyButton.Label.text);
        }

        [Fact]
        public void WatchAdWithNoAdReadyWarnsAndAReadyAdPaysFifteenCoins() {
            GameManager game = MenuScene.Boot();
            var shop = OpenShop(game);
            int before = game.GameMoney.GetMoneyAmount();

            UICamera.Click(shop.WatchAdButton);
            Assert.True(RunUntil(() => Warning(game) != null));   // after waiting 5 s for an ad
            Assert.Equal("ui-ads_not_available", Warning(game).WarningText.text);
            Assert.Equal(before, game.GameMoney.GetMoneyAmount());

            // With a ready ad that finishes, the 15 coins are paid within the click itself, so no
            // frames are run before the check.
            Advertisement.SetReadyForTest(true, ShowResult.Finished);
            UICamera.Click(shop.WatchAdButton);
            Assert.Equal(before + 15, game.GameMoney.GetMoneyAmount());
            Assert.Equal((before + 15).ToString(), shop.MoneyBalanceLabel.text);
        }

        [Fact] // A skipped ad warns and pays nothing
        public void SkippedAdWarnsAndPaysNothing() {
            GameManager game = MenuScene.Boot();
            var shop = OpenShop(game);
            int before = game.GameMoney.GetMoneyAmount();
            // The ad is ready but reports Skipped: a warning appears and the balance is unchanged,
            // with no frames run in between.
            Advertisement.SetReadyForTest(true, ShowResult.Skipped);
            UICamera.Click(shop.WatchAdButton);
            Assert.Equal("ui-ad_was_skipped", Warning(game).WarningText.text);
            Assert.Equal(before, game.GameMoney.GetMoneyAmount());
        }

        [Fact] // RewardedVideoPlayer.StopAd: closing the shop while waiting for an ad does not block the next one
        public void ClosingTheShopWhileWaitingForAnAdLeavesTheNextAdPlayable() {
            GameManager game = MenuScene.Boot();
            var shop = OpenShop(game);
            UICamera.Click(shop.WatchAdButton);
            // The shop is closed 5 frames into the wait for an ad, before the 5 s wait is over.
            EngineLoop.RunFrames(5);
            UICamera.Click(shop.CloseWindowButton);
            EngineLoop.RunFrames(1);

            // Opening again gives a new view, so the old reference is replaced before the ad
            // button is clicked.
            shop = OpenShop(game);
            int before = game.GameMoney.GetMoneyAmount();
            Advertisement.SetReadyForTest(true, ShowResult.Finished);
            UICamera.Click(shop.WatchAdButton);
            Assert.Equal(before + 15, game.GameMoney.GetMoneyAmount());
        }
    }
}
