/*
 * Tests of the island shop dialog. Each test starts a new game with the menu prefabs and an item
 * slot prefab registered, then opens the shop through the display manager with a set balance and
 * switches to the main item category. It clicks slot buttons found by their item's first name.
 * Assertions then read the money held by GameMoney, the shop's balance label, the player's
 * inventory counts, the movement lock and any confirm dialog. xUnit builds a new instance for
 * every test, so each test gets its own game and bag.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.UI.MainMenuUi.MainMenuDialogs;
using Assets.Scripts.UI.ShopUi;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Menus {
    /// <summary>The shop dialog on an island, with the player's money and bag.</summary>
    public class ItemShopTests : EngineTest {
        /// <summary>
        /// Set once in the constructor. The bag is the player's inventory, read before and after a
        /// purchase to measure what the purchase added.
        /// </summary>
        readonly GameManager game;
        readonly PlayerInventory bag;

        /// <summary>
        /// RegisterPrefabs runs before StartNewGame, and the ShopSlot prefab is registered before
        /// any OpenShop call, so every prefab is in the asset table before the shop dialog is
        /// shown.
        /// </summary>
        public ItemShopTests() {
            MenuScene.RegisterPrefabs();
            game = Tests.Support.Level.StartNewGame();
            Tests.Support.Level.Register("ShopSlot", MenuScene.ItemSlot());
            bag = game.LevelManager.Player.InventoryController.PlayerInventory;
        }

        /// <summary>
        /// The balance is written before the dialog is shown. The returned view has already been
        /// switched to the main category, whose item slots the tests click.
        /// </summary>
        UiNewShopView OpenShop(int money) {
            game.GameMoney.WriteMoney(money, 0);
            var shop = (UiNewShopView)game.DisplayManager.ShowDialogView("IngameShopDialogView");
            UICamera.Click(shop.MainCategoryButton);   // the shop opens on the coin packs
            return shop;
        }

        /// <summary>
        /// Single throws if no slot, or more than one slot, has that first name, so a missing or
        /// doubled shop item fails here. The true argument includes inactive slots in the search.
        /// </summary>
        static ShopSlotController Slot(UiNewShopView shop, string item) =>
            shop.CategoriesRoot.GetComponentsInChildren<ShopSlotController>(true).Single(s => s.SlotItem.Names[0] == item);

        [Fact]
        public void BuyTakesThePriceAddsThePackToTheBagSavesAndLogsThePurchase() {
            Assert.True(RunUntil(() => game.GameServerApi.User.IsLoggedIn));   // the purchase log needs the server
            var shop = OpenShop(500);
            // 21 item slots across all categories, inactive ones included.
            Assert.Equal(21, shop.CategoriesRoot.GetComponentsInChildren<ShopSlotController>(true).Length);
            int water = bag.GetAmountResourceByName("water_bottle"), bandages = bag.GetAmountResourceByName("bandage");

            UICamera.Click(Slot(shop, "survival_pack").BuyButton);   // 60 coins: 3 water, 3 canned fish, 2 bandages
            // 500 minus the pack's 60 coins leaves 440, both in GameMoney and on the label.
            Assert.Equal(440, game.GameMoney.GetMoneyAmount());
            Assert.Equal("440", shop.MoneyBalanceLabel.text);
            Assert.Equal(water + 3, bag.GetAmountResourceByName("water_bottle"));
            Assert.Equal(bandages + 2, bag.GetAmountResourceByName("bandage"));
            Assert.False(string.IsNullOrEmpty(game.GameServerApi.User.SaveData));
            Assert.Contains(game.GameServerApi.User.LocalInAppHistory, h => h.EndsWith("-survival_pack"));
        }

        [Fact] // Movement is locked while a dialog is open
        public void MovementIsLockedWhileTheShopIsOpen() {
            var movement = game.LevelManager.Player.PlayerMovementController;
            var shop = OpenShop(0);
            EngineLoop.RunFrames(1);
            Assert.True(movement.Locked);
            UICamera.Click(shop.CloseWindowButton);
            EngineLoop.RunFrames(1);
            Assert.False(movement.Locked);
        }

        [Fact]
        public void BuyAndUseUsesTheItemAtOnce() {
            var shop = OpenShop(500);
            var thirst = game.LevelManager.Player.PlayerStatsController.Thirst;
            // Thirst starts at 10. After buy-and-use it must be at least 39, and the bag's bottle
            // count must be unchanged, because the bought bottle is used rather than stored.
            thirst.CurrentValue = 10f;
            int water = bag.GetAmountResourceByName("water_bottle");
            UICamera.Click(Slot(shop, "water_bottle").BuyAndUseButton);
            // The bottle costs 10 here: 500 becomes 490.
            Assert.Equal(490, game.GameMoney.GetMoneyAmount());
            Assert.True(thirst.CurrentValue >= 39f);
            Assert.Equal(water, bag.GetAmountResourceByName("water_bottle"));
        }

        [Fact]
        public void WithoutEnoughMoneyNothingIsChargedAndYesShowsTheCoinPacks() {
            // 10 coins is less than the 60-coin pack, so the balance must stay at 10 and the
            // not-enough-money confirm dialog appears instead.
            var shop = OpenShop(10);
            UICamera.Click(Slot(shop, "survival_pack").BuyButton);
            Assert.Equal(10, game.GameMoney.GetMoneyAmount());
            var confirm = MenuScene.Dialog<UiConfirmDialogView>(game);
            Assert.Equal("ui-not_enough_money_dialog", confirm.WarningText.text);
            UICamera.Click(confirm.YesButton);
            var packs = shop.CategoriesRoot.GetComponentsInChildren<ShopIapSlotController>(true);
            Assert.True(packs.Length > 0 && packs.All(p => p.gameObject.activeInHierarchy));
        }

        [Fact]
        public void AFullBagTakesNoMoney() {
            // Fills the bag and quick slots with knives. The loop stops when no free slot is left
            // or after 40 adds, whichever comes first.
            for (int i = 0; i < 40 && bag.BagInventory.GetFreeSlotsAmount() + bag.QuickSlots.GetFreeSlotsAmount() > 0; i++)
                bag.AddItem("knife", 1);
            var shop = OpenShop(500);
            UICamera.Click(Slot(shop, "survival_pack").BuyButton);
            Assert.Equal(500, game.GameMoney.GetMoneyAmount());
            // Dialog returns null when no confirm dialog is open, so a full bag must not be
            // reported as a lack of money.
            Assert.Null(MenuScene.Dialog<UiConfirmDialogView>(game));
        }
    }
}
