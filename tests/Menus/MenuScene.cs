// The engine's part for the menu tests: the main menu scene's BackgroundCameraSelector, and the UI prefabs the
// menus instantiate (screen, dialogs, slider, shop and its slots), built in code as the prefabs hold them and put in
// the engine's asset table under the paths the Paths reference gives their names.
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.GiveawaySystem;
using Assets.Scripts.Controllers.MainManagers.InApps;
using Assets.Scripts.UI.MainMenuUi;
using Assets.Scripts.UI.MainMenuUi.MainMenuDialogs;
using Assets.Scripts.UI.MainMenuUi.MainMenuOthers;
using Assets.Scripts.UI.ShopUi;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Tests.Support;

namespace Tests.Menus {
    /// <summary>
    /// Each prefab root comes from Prefab and is inactive, so its components stay dormant until the
    /// game instantiates a copy. Children made by Child are active themselves but sit under that
    /// inactive root.
    /// </summary>
    public static class MenuScene {
        /// <summary>Prefabs registered, the menu scene's camera selector built on load, the core scene booted to the main menu
        /// (with login: an earlier install's user logged in on the local server).</summary>
        public static GameManager Boot(bool login = false) {
            GameManager game = Build();
            // RunUntil returns false when the condition never held within its limit. With login,
            // the wait also covers the user session that server-facing tests need.
            if (!EngineTest.RunUntil(() => game.CurrentGameState == GameState.MainMenu && (!login || game.GameServerApi.User.IsLoggedIn)))
                throw new System.TimeoutException("boot did not reach the main menu" + (login ? " with a logged-in user" : ""));
            return game;
        }

        /// <summary>Prefabs registered, the menu scene's camera selector hooked to its load, the core scene built (not yet run).</summary>
        public static GameManager Build() {
            RegisterPrefabs();
            // Seeds a local user only when none is stored, so a user a test has already set up is
            // kept.
            if (!PlayerPrefs.HasKey("RandomUserData")) EngineTest.SeedLocalUser();
            // The handler ignores every scene but the main menu. There it gives the selector a
            // single child camera as its whole camera list.
            SceneManager.sceneLoaded += (scene, mode) => {
                if (scene.name != "MainMenuSceneNew") return;
                var selector = new GameObject("BackgroundCameras").AddComponent<BackgroundCameraSelector>();
                var camera = Child(selector.gameObject, "Camera0");
                camera.AddComponent<Camera>();
                selector.Cameras = new List<GameObject> { camera };
            };
            return CoreScene.Build();
        }

        /// <summary>
        /// The cast throws InvalidCastException if the current screen is not the main menu screen.
        /// </summary>
        public static UiMainMenuScreenView Menu(GameManager game) => (UiMainMenuScreenView)game.DisplayManager.GetCurrentScreenView();

        /// <summary>
        /// Walks OpenedDialogViews from the end, so the most recently opened match is returned. It
        /// returns null when no open dialog is a T, which AFullBagTakesNoMoney relies on.
        /// </summary>
        public static T Dialog<T>(GameManager game) where T : UiBaseView {
            var dialogs = game.DisplayManager.GetCurrentScreenView().OpenedDialogViews;
            for (int i = dialogs.Count - 1; i >= 0; i--)
                if (dialogs[i] is T t) return t;
            return null;
        }

        public static void RegisterPrefabs() {
            OihInAppController.m_StoreController = null;   // static: a new process would start without a store
            // Ads start as not ready, and any show fails. ShopTests turns them on per test and
            // resets them in Dispose.
            Advertisement.SetReadyForTest(false, ShowResult.Failed);
            Register("MainMenuScreen", MainMenuScreen());
            Register("WarningDialog", Warning<UiWarningDialogView>("WarningDialog").gameObject);
            // The confirm dialog is a warning dialog with an added Yes button. Its type derives
            // from UiWarningDialogView, as the Warning<T> constraint requires.
            var confirm = Warning<UiConfirmDialogView>("ConfirmDialog");
            confirm.YesButton = Child(confirm.gameObject, "Yes");
            Register("ConfirmDialog", confirm.gameObject);
            Register("MainMenuOptionsDialog", OptionsDialog());
            Register("SettingsScrollBar", Slider());
            Register("IngameShopDialogView", Shop());
            Register("ShopInappSlot", IapSlot().gameObject);
        }

        static void Register(string name, GameObject prefab) => Tests.Support.Level.Register(name, prefab);

        /// <summary>
        /// The main menu screen, with a panels root, a dialogs root that DailyBonusPanel later
        /// builds into, and the menu buttons panel with its language selector.
        /// </summary>
        static GameObject MainMenuScreen() {
            var root = Prefab("MainMenuScreen");
            var view = root.AddComponent<UiMainMenuScreenView>();
            view.Root = root;
            view.PanelsRoot = Child(root, "Panels");
            view.DialogsRoot = Child(root, "Dialogs");
            var panel = Child(view.PanelsRoot, "MenuButtons").AddComponent<UiMainMenuButtonsPanel>();
            panel.Root = panel.gameObject;
            panel.LanguageWidget = Child(panel.gameObject, "Language").AddComponent<LanguageSelector>();
            panel.LanguageWidget.Root = panel.LanguageWidget.gameObject;
            panel.LanguageWidget.FlagSprite = panel.LanguageWidget.gameObject.AddComponent<UISprite>();
            panel.NewGameButton = Child(panel.gameObject, "NewGame");
            panel.ContinueGameButton = Child(panel.gameObject, "Continue");
            panel.OptionsButton = Child(panel.gameObject, "Options");
            panel.ExitButton = Child(panel.gameObject, "Exit");
            view.MenuButtonsPanel = panel;
            return root;
        }

        /// <summary>
        /// Shared body for both warning dialogs: back button, title label and text label on one
        /// inactive root.
        /// </summary>
        static T Warning<T>(string name) where T : UiWarningDialogView {
            var view = Prefab(name).AddComponent<T>();
            view.Root = view.gameObject;
            view.BackButton = Child(view.gameObject, "Back");
            view.TitleLabel = Child(view.gameObject, "Title").AddComponent<UILabel>();
            view.WarningText = Child(view.gameObject, "Text").AddComponent<UILabel>();
            return view;
        }

        /// <summary>
        /// The three option grids start empty. OptionsTests counts the rows present in them once
        /// the dialog is open.
        /// </summary>
        static GameObject OptionsDialog() {
            var view = Prefab("MainMenuOptionsDialog").AddComponent<UiMainMenuOptionsDialogView>();
            view.Root = view.gameObject;
            view.VideoCatButton = MenuButton(view.gameObject, "Video");
            view.AudioCatButton = MenuButton(view.gameObject, "Audio");
            view.ControlsCatButton = MenuButton(view.gameObject, "Controls");
            view.SaveButton = MenuButton(view.gameObject, "Save");
            view.BackButton = MenuButton(view.gameObject, "Back");
            view.VideoOptGrid = Child(view.gameObject, "VideoGrid").AddComponent<UIGrid>();
            view.AudioOptGrid = Child(view.gameObject, "AudioGrid").AddComponent<UIGrid>();
            view.ControlOptGrid = Child(view.gameObject, "ControlGrid").AddComponent<UIGrid>();
            return view.gameObject;
        }

        static UiMenuButton MenuButton(GameObject parent, string name) {
            var button = Child(parent, name).AddComponent<UiMenuButton>();
            button.Root = button.gameObject;
            button.Label = Child(button.gameObject, "Label").AddComponent<UILabel>();
            return button;
        }

        /// <summary>
        /// The settings slider row. OptionsTests sets ScrollBar.value on copies of it to change a
        /// setting.
        /// </summary>
        static GameObject Slider() {
            var slider = Prefab("SettingsScrollBar").AddComponent<UiMenuSlider>();
            slider.Title = Child(slider.gameObject, "Title").AddComponent<UILabel>();
            slider.LeftButtonTitle = Child(slider.gameObject, "Left").AddComponent<UILabel>();
            slider.RightButtonTitle = Child(slider.gameObject, "Right").AddComponent<UILabel>();
            slider.AmountLabel = Child(slider.gameObject, "Amount").AddComponent<UILabel>();
            slider.ScrollBar = Child(slider.gameObject, "ScrollBar").AddComponent<UIScrollBar>();
            return slider.gameObject;
        }

        /// <summary>
        /// Five category buttons. The slide-screen prefab is built, and also added to the asset
        /// table, at the moment this shop prefab is made.
        /// </summary>
        static GameObject Shop() {
            var view = Prefab("IngameShopDialogView").AddComponent<UiNewShopView>();
            view.Root = view.gameObject;
            view.MoneyBalanceLabel = Child(view.gameObject, "Money").AddComponent<UILabel>();
            view.WatchAdButton = Child(view.gameObject, "WatchAd");
            view.CloseWindowButton = Child(view.gameObject, "Close");
            view.CategoriesRoot = Child(view.gameObject, "Categories");
            view.ScrollView = Child(view.gameObject, "ScrollView").AddComponent<UIScrollView>();
            view.MoneyCategoryButton = CategoryButton(view.gameObject, "Money");
            view.MainCategoryButton = CategoryButton(view.gameObject, "Main");
            view.BlueprintsCategoryButton = CategoryButton(view.gameObject, "Blueprints");
            view.ConstructionCategoryButton = CategoryButton(view.gameObject, "Construction");
            view.HouseDecorCategoryButton = CategoryButton(view.gameObject, "HouseDecor");
            view.SlideScreensPrefab = SlideScreen();
            return view.gameObject;
        }

        /// <summary>
        /// A category button is a ButtonController with an icon sprite on a child object.
        /// </summary>
        static GameObject CategoryButton(GameObject parent, string name) {
            var button = Child(parent, name).AddComponent<ButtonController>();
            button.IconSprite = Child(button.gameObject, "Icon").AddComponent<UISprite>();
            return button.gameObject;
        }

        /// <summary>The shop's slide-screen prefab: a scroll view whose content centres on its pages, and a page selector.</summary>
        static GameObject SlideScreen() {
            var screen = Prefab("SlideScreens").AddComponent<UiSlideScreenView>();
            screen.ScrollView = Child(screen.gameObject, "ScrollView").AddComponent<UIScrollView>();
            screen.Root = Child(screen.ScrollView.gameObject, "Pages");
            screen.Root.AddComponent<UICenterOnChild>();
            screen.PageSelector = Child(screen.gameObject, "PageSelector").AddComponent<UiPageSelector>();
            screen.PageSelector.PageButtonsGrid = Child(screen.PageSelector.gameObject, "Grid").AddComponent<UIGrid>();
            // The page button prefab is set on the selector and is also added under its own asset
            // path, as the slide screen is on the next lines.
            var pageButton = Prefab("PageButton").AddComponent<ButtonController>();
            pageButton.IconSprite = pageButton.gameObject.AddComponent<UISprite>();
            screen.PageSelector.ButtonPrefab = pageButton.gameObject;
            Tests.Support.Level.AddAsset("Prefabs/UI/Parts/PageButton", pageButton.gameObject);
            Tests.Support.Level.AddAsset("Prefabs/UI/Parts/SlideScreens", screen.gameObject);
            return screen.gameObject;
        }

        /// <summary>
        /// Public, so tests can build one directly. The regular-amount and tag labels sit on the
        /// same GameObjects as RegularAmountObject and TagObject, not on children of them.
        /// </summary>
        public static ShopIapSlotController IapSlot() {
            var slot = Prefab("ShopInappSlot").AddComponent<ShopIapSlotController>();
            slot.Icon = Child(slot.gameObject, "Icon").AddComponent<UISprite>();
            slot.NameLabel = Child(slot.gameObject, "Name").AddComponent<UILabel>();
            slot.AmountLabel = Child(slot.gameObject, "Amount").AddComponent<UILabel>();
            slot.PlusPercentLabel = Child(slot.gameObject, "PlusPercent").AddComponent<UILabel>();
            slot.RegularAmountObject = Child(slot.gameObject, "Regular");
            slot.RegularAmountLabel = slot.RegularAmountObject.AddComponent<UILabel>();
            slot.TagObject = Child(slot.gameObject, "Tag");
            slot.TagLabel = slot.TagObject.AddComponent<UILabel>();
            var buy = Child(slot.gameObject, "Buy").AddComponent<ButtonController>();
            buy.Label = Child(buy.gameObject, "Label").AddComponent<UILabel>();
            slot.BuyButton = buy;
            return slot;
        }

        /// <summary>The item slot of the shop's island categories (registered by the item shop tests).</summary>
        public static GameObject ItemSlot() {
            var slot = Prefab("ShopSlot").AddComponent<ShopSlotController>();
            slot.gameObject.AddComponent<UIDragScrollView>();
            slot.IconSprite = Child(slot.gameObject, "Icon").AddComponent<UISprite>();
            slot.NameLabel = Child(slot.gameObject, "Name").AddComponent<UILabel>();
            slot.DescriptionLabel = Child(slot.gameObject, "Description").AddComponent<UILabel>();
            slot.PriceLabel = Child(slot.gameObject, "Price").AddComponent<UILabel>();
            slot.BuyButton = Child(slot.gameObject, "Buy");
            slot.BuyAndUseButton = Child(slot.gameObject, "BuyAndUse");
            return slot.gameObject;
        }

        /// <summary>The daily bonus panel with one card per bonus day, built live (nothing in the game instantiates it).</summary>
        public static UiDailyBonusPanel DailyBonusPanel(GameManager game, int cards) {
            // Uses the current screen's DialogsRoot, so the main menu must be the current screen.
            // The panel is built as a live child, not as an inactive prefab.
            var dialogs = game.DisplayManager.GetCurrentScreenView().DialogsRoot;
            var panel = Child(dialogs, "DailyBonusPanel").AddComponent<UiDailyBonusPanel>();
            panel.Root = panel.gameObject;
            panel.ExitButton = Child(panel.gameObject, "Exit");
            // One card per day. Card i is named Day(i+1), so BonusPanels[0] is day one, as
            // DailyBonusTests expects.
            panel.BonusPanels = new DailyBonusController[cards];
            for (int i = 0; i < cards; i++) {
                var card = Child(panel.gameObject, "Day" + (i + 1)).AddComponent<DailyBonusController>();
                card.DayLabel = Child(card.gameObject, "Day").AddComponent<UILabel>();
                card.GiftLabel = Child(card.gameObject, "Gift").AddComponent<UILabel>();
                card.GetBonusButton = Child(card.gameObject, "GetBonus");
                card.TakenMarker = Child(card.gameObject, "Taken");
                card.GetBonusAnimation = card.gameObject.AddComponent<Animation>();
                panel.BonusPanels[i] = card;
            }
            return panel;
        }

        /// <summary>What the store reports for a product once billing is up: its local price.</summary>
        public static void SetStorePrice(string productId, decimal price) {
            var metadata = OihInAppController.m_StoreController.products.WithID(productId).metadata;
            typeof(ProductMetadata).GetProperty("localizedPrice").SetValue(metadata, price);
            typeof(ProductMetadata).GetProperty("localizedPriceString").SetValue(metadata, price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
            typeof(ProductMetadata).GetProperty("isoCurrencyCode").SetValue(metadata, "USD");
        }

        /// <summary>
        /// Inactive from the start, so components added to it run no Awake while the prefab is
        /// assembled.
        /// </summary>
        static GameObject Prefab(string name) {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        public static GameObject Child(GameObject parent, string name) {
            var go = new GameObject(name);
            // worldPositionStays false keeps the child's local position, rotation and scale at
            // their defaults under the parent.
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
