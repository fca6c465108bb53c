/*
 * Builds the shop dialog. On initialize it fills one paged slide screen with in-app money packs
 * and, outside the first two scenes, one screen per item category, and links each category button
 * to its screen in _linkToScreens. Clicking a button shows only that button's screen. Buy clicks
 * from item slots check the balance, pay, then either add the items to the inventory or use them
 * at once, and finally save, report the purchase and log analytics. Opening turns off the main
 * camera and subscribes to money changes, and CloseWindow undoes both, so the window has to be
 * closed through it.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.MainMenuUi.MainMenuDialogs;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.UI.ShopUi
{
    public class UiNewShopView : UiBaseDialogView
    {
        public UILabel MoneyBalanceLabel;
        public GameObject WatchAdButton;
        public GameObject CloseWindowButton;
        public GameObject CategoriesRoot;
        public GameObject SlideScreensPrefab;
        public UIScrollView ScrollView;
        
        public GameObject MoneyCategoryButton;
        public GameObject MainCategoryButton;
        public GameObject BlueprintsCategoryButton;
        public GameObject ConstructionCategoryButton;
        public GameObject HouseDecorCategoryButton;

        public Color SelectedCategoryColor;
        public Color NotSelectedCategoryColor;

        /// <summary>
        /// Maps each category button to its screen. Only buttons whose screen was built become
        /// keys, and OnCategoryButtonClicked toggles exactly these pairs.
        /// </summary>
        private Dictionary<GameObject, UiSlideScreenView> _linkToScreens = new Dictionary<GameObject, UiSlideScreenView>();

        protected override void OnInitialize()
        {
            // Runs before any slot is built, so every later read of in-app shop data happens after
            // it.
            GameManager.ShopManager.InAppController.InitializeCurrencyDepensiveData();

            MoneyBalanceLabel.text = GameManager.GameMoney.GetMoneyAmount().ToString();
            // The balance label follows every change through this handler until CloseWindow
            // unsubscribes it.
            GameManager.GameMoney.OnMoneyChanged += RefreshMoneyAmount;

            InitInappSlots();
            // Build indexes 0 and 1 get no item categories. There every category button is hidden,
            // the money one too, but the money screen still exists and the call below shows it.
            if (SceneManager.GetActiveScene().buildIndex > 1) // not MainMenu ui!
                InitItemsCategories();
            else
                TurnOffCategoriesButtons();

            // The shop opens on the money screen. If the store was not ready, the money button has
            // no entry, so every screen starts hidden.
            OnCategoryButtonClicked(MoneyCategoryButton.gameObject);

            UIEventListener.Get(WatchAdButton).onClick += WatchAdClicked;
            UIEventListener.Get(CloseWindowButton).onClick += CloseWindow;
           
            // CloseWindow turns the camera back on.
            GameManager.DisplayManager.CurrentMainCamera.enabled = false;
        }

        /// <summary>
        /// Only when the store controller is ready does this put one slot per money item on a
        /// single slide screen. Otherwise the money button is hidden and never linked.
        /// </summary>
        private void InitInappSlots()
        {
            if (GameManager.ShopManager.InAppController.IsStoreControllerReady())
            {
                var slidescreenView = CreateAndInitializeSlideScreenView();
                var moneyItems = GameManager.ShopManager.InAppController.MoneyItems;

                var uiRoot = UIRoot.list[0];
                for (var i = 0; i < moneyItems.Count; i++)
                {
                    // The slot is created under the first UI root, and AddSlot then moves it onto
                    // a page grid, sizing it and setting its drag target.
                    var slot = GameResourcesManager.AddChildFromReference(uiRoot.gameObject, "ShopInappSlot");
                    // Slots are named by index, for example slot_0, slot_1.
                    slot.name = "slot_" + i;

                    var iapSlotController = slot.GetComponent<ShopIapSlotController>();
                    iapSlotController.Init(GameManager, moneyItems[i]);
                    slidescreenView.AddSlot(iapSlotController.gameObject);
                }

                // This must follow the last AddSlot, because the final page count decides whether
                // page buttons appear.
                slidescreenView.InitPageSelector();

                _linkToScreens[MoneyCategoryButton.gameObject] = slidescreenView;
                UIEventListener.Get(MoneyCategoryButton.gameObject).onClick += OnCategoryButtonClicked;
            }
            else
                MoneyCategoryButton.gameObject.SetActive(false);
        }

        private void TurnOffCategoriesButtons()
        {
            MainCategoryButton.SetActive(false);
            BlueprintsCategoryButton.SetActive(false);
            ConstructionCategoryButton.SetActive(false);
            HouseDecorCategoryButton.SetActive(false);
            MoneyCategoryButton.SetActive(false);
        }

        /// <summary>
        /// Activates the screen mapped to the clicked button and deactivates all others. Its icon
        /// gets SelectedCategoryColor and the other icons get NotSelectedCategoryColor. A button
        /// with no entry hides every screen.
        /// </summary>
        private void OnCategoryButtonClicked(GameObject buttonGo)
        {
            foreach (var item in _linkToScreens)
            {
                if (item.Key == buttonGo)
                {
                    item.Value.gameObject.SetActive(true);
                    item.Key.GetComponent<ButtonController>().IconSprite.color = SelectedCategoryColor;
                }
                else
                {
                    item.Value.gameObject.SetActive(false);
                    item.Key.GetComponent<ButtonController>().IconSprite.color = NotSelectedCategoryColor;
                }
            }
        }

        /// <summary>
        /// Each name is a key into ShopData.Items, and each list fills its own screen tied to the
        /// given button.
        /// </summary>
        private void InitItemsCategories()
        {
            InitCategorySlots("main_items", MainCategoryButton);
            InitCategorySlots("blueprint_items", BlueprintsCategoryButton);
            InitCategorySlots("construction_items", ConstructionCategoryButton);
            InitCategorySlots("house_decor_items", HouseDecorCategoryButton);
        }

        private void InitCategorySlots(string itemsListName, GameObject categoryButton)
        {
            var slidescreenView = CreateAndInitializeSlideScreenView();
            var mainItemList = GameManager.ShopManager.InAppController.ShopData.Items[itemsListName];

            foreach (var item in mainItemList)
            {
                // Each list entry is resolved to its ItemBase through the pool before its slot is
                // made.
                var itemBase = FactoryManager.ItemBasePool.GetItem(item);

                var slot = GameResourcesManager.AddChildFromReference(slidescreenView.gameObject, "ShopSlot");
                var slotController = slot.GetComponent<ShopSlotController>();
                slotController.Init(itemBase, GameManager);
                // Both buy events return here with the slot, and the slot's SlotItem drives
                // payment and delivery.
                slotController.OnSlotBuyClicked += OnBuyItemClicked;
                slotController.OnSlotBuyAndUseClicked += OnBuyAndUseItemClicked;

                // Drags that start on a slot scroll this view's ScrollView.
                slot.GetComponent<UIDragScrollView>().scrollView = ScrollView;

                slidescreenView.AddSlot(slot);
            }

            slidescreenView.InitPageSelector();

            _linkToScreens[categoryButton] = slidescreenView;
            UIEventListener.Get(categoryButton).onClick += OnCategoryButtonClicked;
        }

        /// <summary>
        /// Money is taken only when the balance suffices and the whole purchase fits the inventory.
        /// With enough money but no room, nothing is charged or added and no dialog appears. The
        /// save, the server write and the analytics event all use the item's first name.
        /// </summary>
        private void OnBuyItemClicked(ShopSlotController activeSlot)
        {
            var enoughMoney = IsEnoughMoneyToBuyItem(activeSlot.SlotItem);
            var itemsToInventory = GetFittingToInventoryItemsDict(activeSlot.SlotItem);

            if (enoughMoney)
            {
                if (itemsToInventory != null)
                {
                    PayPriceForItem(activeSlot.SlotItem);
                    var player = GameManager.LevelManager.Player;

                    foreach (var item in itemsToInventory)
                        AddItemToPlayerInventory(item.Key, item.Value);

                    // The bag panel is refreshed once, after every item has been added.
                    player.PlayerUiController.GameScreenView.PlayerPanel.BagInventorySlotsPanel.Refresh();

                    // Saving comes after the payment and the items, so both are stored together.
                    GameManager.DataManager.SaveLoadManager.SaveGame(false);

                    GameManager.GameServerApi.WriteItemsPurchases(activeSlot.SlotItem.Names[0]);
                    GameManager.DataManager.Analytics.LogEvent("Buy", activeSlot.SlotItem.Names[0], activeSlot.SlotItem.Names[0], 1);
                }
            }
            else
                ShowNotEnoughMaoneyDialog();
        }

        private void ShowBuyCoinsPanel()
        {
            OnCategoryButtonClicked(MoneyCategoryButton.gameObject);
        }

        /// <summary>
        /// Unlike a plain buy, this does no inventory space check. One unit is paid for and passed
        /// straight to player.UseItem.
        /// </summary>
        private void OnBuyAndUseItemClicked(ShopSlotController activeSlot)
        {
            var enoughMoney = IsEnoughMoneyToBuyItem(activeSlot.SlotItem);

            if (enoughMoney)
            {
                PayPriceForItem(activeSlot.SlotItem);
                var player = GameManager.LevelManager.Player;

                player.UseItem(FactoryManager.ItemHolderFactory.CreateItemHolder(activeSlot.SlotItem, 1));

                GameManager.DataManager.SaveLoadManager.SaveGame(false);

                GameManager.GameServerApi.WriteItemsPurchases(activeSlot.SlotItem.Names[0]);
                GameManager.DataManager.Analytics.LogEvent("BuyAndUse", activeSlot.SlotItem.Names[0], activeSlot.SlotItem.Names[0], 1);
            }
            else
                ShowNotEnoughMaoneyDialog();
        }

        /// <summary>
        /// Subtracts the price and passes both the new balance and the negative change. For
        /// example, a balance of 500 and a price of 120 give WriteMoney(380, -120). The bounds are
        /// the same as in IsEnoughMoneyToBuyItem, and outside them nothing is written.
        /// </summary>
        private void PayPriceForItem(ItemBase item)
        {
            var notChangedMoney = GameManager.GameMoney.GetMoneyAmount();
            var moneyToChange = item.ShopPrice.Value;

            if (moneyToChange <= notChangedMoney && moneyToChange >= 0)
            {
                notChangedMoney -= moneyToChange;
                GameManager.GameMoney.WriteMoney(notChangedMoney, -moneyToChange);
                return;
            }
        }

        /// <summary>
        /// Returns true when the price is non-negative and not above the balance. A price of 0
        /// always passes and a negative price never does.
        /// </summary>
        private bool IsEnoughMoneyToBuyItem(ItemBase itemToBuy)
        {
            var moneyAmount = GameManager.GameMoney.GetMoneyAmount();
            var price = itemToBuy.ShopPrice.Value;

            return price >= 0 && price <= moneyAmount;
        }

        /// <summary>
        /// Expands a purchase into an item-to-count map. A package yields each contained item with
        /// its count, and any other item maps to itself with 1. The map is returned only if the
        /// inventory has room for all of it; otherwise the result is null, which OnBuyItemClicked
        /// treats as not fitting.
        /// </summary>
        private Dictionary<ItemBase, int> GetFittingToInventoryItemsDict(ItemBase item)
        {
            var player = GameManager.LevelManager.Player;
            var items = new Dictionary<ItemBase, int>();

            if (item is ItemShopPackageOfItems)
            {
                foreach (var itemInPackage in (item as ItemShopPackageOfItems).ItemsInPackage)
                    items[FactoryManager.ItemBasePool.GetItem(itemInPackage.Key)] = itemInPackage.Value;
            }
            else
                items[item] = 1;

            if (player.InventoryController.PlayerInventory.IsEnoughPlaceForItems(items)) return items;
            
            return null;
        }

        /// <summary>
        /// If the inventory refuses the holder, it is dropped into the world through the equipment
        /// panel's drop place instead of being lost.
        /// </summary>
        private void AddItemToPlayerInventory(ItemBase item, int amount)
        {
            var itemHolder = FactoryManager.ItemHolderFactory.CreateItemHolder(item, amount);
            var player = GameManager.LevelManager.Player;

            if (!player.InventoryController.PlayerInventory.AddItem(itemHolder))
                player.PlayerUiController.GameScreenView.PlayerPanel.EquipmentPanel.DropPlace.CreateWorldObject(itemHolder);
        }

        /// <summary>
        /// Each screen is a new prefab instance under CategoriesRoot, set to the local origin at
        /// unit scale, so all screens overlap and only the active one is seen. Initialize wires its
        /// centering to its page selector.
        /// </summary>
        private UiSlideScreenView CreateAndInitializeSlideScreenView()
        {
            var result = Instantiate(SlideScreensPrefab, CategoriesRoot.transform).GetComponent<UiSlideScreenView>();
            result.transform.localPosition = Vector3.zero;
            result.transform.localScale = Vector3.one;

            result.Initialize(GameManager);
            return result;
        }

        private void WatchAdClicked(GameObject go)
        {
            GameManager.ShopManager.AdPlayer.PlayAd();
        }

        /// <summary>
        /// Reverses OnInitialize by turning the camera back on and removing the money handler. It
        /// also stops any ad started by WatchAdClicked.
        /// </summary>
        private void CloseWindow(GameObject go)
        {
            GameManager.DisplayManager.CurrentMainCamera.enabled = true;
            GameManager.ShopManager.AdPlayer.StopAd();
            GameManager.GameMoney.OnMoneyChanged -= RefreshMoneyAmount;
            Close();
        }

        private void RefreshMoneyAmount(int newAmount)
        {
            MoneyBalanceLabel.text = newAmount.ToString();
        }

        /// <summary>
        /// Confirming this warning switches the shop to the money screen so coins can be bought.
        /// </summary>
        private void ShowNotEnoughMaoneyDialog()
        {
            var confirmDialog = GameManager.DisplayManager.ShowDialogView("ConfirmDialog", new Dictionary<string, object>
            {
                {"text", "ui-not_enough_money_dialog"},
                {"title", "ui-warning"}
            }) as UiConfirmDialogView;

            confirmDialog.OnConfirm += ShowBuyCoinsPanel;
        }

        public UiNewShopView()
        {
        }
    }
}
