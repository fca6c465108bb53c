/*
 * Help browser with three levels: a grid of category buttons, a grid of item buttons for the
 * chosen category, and a spawned help page for the chosen item. Category and item keys are fixed
 * lists built at initialization. Each key serves both as the localization key for its button label
 * and as the resource reference for its page. Item buttons are created once, as many as the
 * longest category needs, and reused by relabeling and hiding extras. _screenState decides what
 * Back does, and player movement is locked while the dialog is open.
 */
using UnityEngine;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using System.Collections.Generic;
using Assets.Scripts.Controllers;

namespace Assets.Scripts.UI.GameUi.GameDialogs
{
    public class UiGameHelpView : UiBaseDialogView
    {
        public GameObject CloseWindowButton;
        public GameObject BackButton;
        public GameObject ContentPlacer;

        public UIGrid CategoryButtonsGrid;
        public UIGrid CategoryItemsGrid;

        public GameObject ButtonPrefab;

        /// <summary>
        /// A category's index in this list is also its index in _categoryItems.
        /// </summary>
        private List<string> _categoryList;
        /// <summary>
        /// Item keys per category, filled by AddItem in category order.
        /// </summary>
        private List<List<string>> _categoryItems;
        /// <summary>
        /// Shared pool of item buttons, reused for every category.
        /// </summary>
        private List<ButtonController> _itemsButtons;
        /// <summary>
        /// Last opened category, so that Back from a help page can rebuild that category's item
        /// list.
        /// </summary>
        private int _selectedCategory;

        /// <summary>
        /// Which of the three levels is showing; BackButtonClicked branches on it.
        /// </summary>
        private HelpScreenState _screenState;

        /// <summary>
        /// The page currently shown, destroyed when Back leaves it.
        /// </summary>
        private GameObject _spawnedHelpScreen;

        /// <summary>
        /// True only if this dialog did the locking, so CloseWindow leaves alone a lock set
        /// elsewhere.
        /// </summary>
        private bool _playerLock;

        protected override void OnInitialize()
        {
            UIEventListener.Get(CloseWindowButton).onClick += CloseWindow;
            UIEventListener.Get(BackButton).onClick += BackButtonClicked;

           // Movement already locked by something else is left as it is, and _playerLock stays
           // false.
           if (!GameManager.LevelManager.Player.PlayerMovementController.Locked)
           {
               GameManager.LevelManager.Player.PlayerMovementController.Locked = true;
               _playerLock = true;
           }

            _selectedCategory = 0;

            InitializeResources();
            SpawnButtons();
            ShowCategories();
        }

        private void InitializeResources()
        {
            _categoryList = new List<string>()
            {
                "help_cat-resource_mining",
                "help_cat-hunt",
                "help_cat-resource_conversion",
                "help_cat-building",
                "help_cat-interaction_with_objects",
                "help_cat-car",
                "help_cat-weapon"
            };

            _categoryItems = new List<List<string>>();

            //Add mining resources
            AddItem("help_resource_mining-stone", 0);
            AddItem("help_resource_mining-wood", 0);
            AddItem("help_resource_mining-meat", 0);
            AddItem("help_resource_mining-cloth", 0);
            AddItem("help_resource_mining-ore", 0);
            AddItem("help_resource_mining-water", 0);

            //Add hunting
            AddItem("help_hunt-common", 1);
            AddItem("help_hunt-paw_button", 1);

            //Add conversions 
            AddItem("help_resource_conversion-campfire", 2);
            AddItem("help_resource_conversion-furnace", 2);
            AddItem("help_resource_conversion-well", 2);

            //Add building
            AddItem("help_building-foundation", 3);
            AddItem("help_building-walls", 3);
            AddItem("help_building-floor", 3);
            AddItem("help_building-destroy_elements", 3);

            //Add interactions
            AddItem("help_interaction-common", 4);
            AddItem("help_interaction-interior", 4);

            //Add car
            AddItem("help_car-common", 5);
            AddItem("help_car-gasoline", 5);
            AddItem("help_car-parts", 5);

            //Add weapons
            AddItem("help_weapons-knife", 6);
            AddItem("help_weapons-ax", 6);
            AddItem("help_weapons-crowbar", 6);
            AddItem("help_weapons-bow", 6);
            AddItem("help_weapons-pistol", 6);
            AddItem("help_weapons-rifle", 6);
        }

        private void AddItem(string itemName, int listInd)
        {
            // Appends a list only when listInd is one past the last one; e.g. with 2 lists,
            // listInd 2 adds a third. Items must therefore come in ascending category order
            // without skipping an index: listInd 3 with only 2 lists adds one list and then throws
            // on the indexer.
            if (_categoryItems.Count < listInd + 1)
                _categoryItems.Add(new List<string>());

            _categoryItems[listInd].Add(itemName);
        }

        private void SpawnButtons()
        {
            //Spawn categoryButtons
            GameObject buttonGO;
            ButtonController buttonController;

            foreach (var item in _categoryList)
            {
                // NGUITools.AddChild instantiates the prefab as a child of the grid.
                buttonGO = NGUITools.AddChild(CategoryButtonsGrid.gameObject, ButtonPrefab);
                buttonController = buttonGO.GetComponent<ButtonController>();
                // The key is kept on the button so OnCategoryClicked can map it back to a category
                // index.
                buttonController.ButtonMessage = item;
                buttonController.Label.text = Localization.Get(item);
                UIEventListener.Get(buttonGO).onClick += OnCategoryClicked; 
            }

            //Spawn itemButtons
            int maxRange = 0;
            _itemsButtons = new List<ButtonController>();

            // The pool size is the longest category, here 6, since mining and weapons each hold 6
            // keys.
            foreach (var item in _categoryItems)
                if (item.Count > maxRange)
                    maxRange = item.Count;

            for (int i = 0; i < maxRange; i++)
            {
                buttonGO = NGUITools.AddChild(CategoryItemsGrid.gameObject, ButtonPrefab);
                buttonController = buttonGO.GetComponent<ButtonController>();
                // Left empty until ShowCategoryItems assigns a key.
                buttonController.ButtonMessage = string.Empty;
                _itemsButtons.Add(buttonController);
                UIEventListener.Get(buttonGO).onClick += OnItemClicked;
            }
        }

        private void OnCategoryClicked(GameObject go)
        {
            var message = go.GetComponent<ButtonController>().ButtonMessage;
            CategoryButtonsGrid.gameObject.SetActive(false);
            _screenState = HelpScreenState.Items;

            // The index of the key in _categoryList is the index of that category's items.
            var catIndex = _categoryList.IndexOf(message);
            _selectedCategory = catIndex;
            ShowCategoryItems(_selectedCategory);
            BackButton.gameObject.SetActive(true);
        }

        private void ShowCategories()
        {
            _screenState = HelpScreenState.Categories;
            CategoryItemsGrid.gameObject.SetActive(false);
            CategoryButtonsGrid.gameObject.SetActive(true);
            CategoryButtonsGrid.Reposition();
            BackButton.SetActive(false);
        }

        private void ShowCategoryItems(int catIndex)
        {
            CategoryItemsGrid.gameObject.SetActive(true);
            var items = _categoryItems[catIndex];

            // For a category with 3 items, buttons 0 to 2 are shown and relabeled, and buttons 3
            // to 5 are hidden.
            for (var i = 0; i < _itemsButtons.Count; i++)
            {
                if (i < items.Count)
                {
                    _itemsButtons[i].gameObject.SetActive(true);
                    _itemsButtons[i].ButtonMessage = items[i];
                    _itemsButtons[i].Label.text = Localization.Get(items[i]);
                }
                else
                    _itemsButtons[i].gameObject.SetActive(false);
            }

            // Layout is recomputed after the visibility changes above.
            CategoryItemsGrid.Reposition();
        }

        private void OnItemClicked(GameObject go)
        {
            var itemName = go.GetComponent<ButtonController>().ButtonMessage;
            // The item key names the page resource, spawned as a child of ContentPlacer.
            _spawnedHelpScreen = GameResourcesManager.AddChildFromReference(ContentPlacer, itemName);
            CategoryItemsGrid.gameObject.SetActive(false);
            _screenState = HelpScreenState.SelectedItem;
        }

        private void BackButtonClicked(GameObject go)
        {
            // From a page, Back returns to that category's items; from the item list, it returns
            // to the categories. In the Categories state the button is hidden and nothing happens.
            if (_screenState == HelpScreenState.SelectedItem)
            {
                if (_spawnedHelpScreen != null)
                    Destroy(_spawnedHelpScreen);

                _screenState = HelpScreenState.Items;
                ShowCategoryItems(_selectedCategory);
            }
            else
                if (_screenState == HelpScreenState.Items)
                {
                    BackButton.gameObject.SetActive(false);
                    ShowCategories();
                }
        }

        private void CloseWindow(GameObject go)
        {
            // Movement is unlocked only if this dialog locked it; the previous screen mode is
            // restored before closing.
            if (_playerLock) GameManager.LevelManager.Player.PlayerMovementController.Locked = false;
            CurrentScreen.SwitchToPreviousScreenMode();
            Close();
        }
    }
}
