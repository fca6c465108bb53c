/*
 * Drives the crafting panel. It gathers the items the player can craft, creates one slot view per
 * item in a grid, and shows only the slots whose craft category matches the selected button.
 * OnInitialize wires the category buttons, loads default and then learned blueprints, builds the
 * slots and hides the panel. Learned items are also kept in a separate list that GetLearnedItems
 * saves by first name and AddLearnedItems restores. _items, _itemsGo and LearnedItemsOnly are
 * updated together whenever items are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.Controllers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.Craft
{
    public class CraftPanel : Assets.Scripts.UI.UiBaseControllers.UiBasePanelView
    {
        public float CraftTimeCoeff { get; private set; }
        public float CraftPriceCoeff { get; private set; }

        public CraftDescriptionView CraftDescriptionView;

        public UIScrollView ScrollView;
        public UIGrid Grid;

        public GameObject CraftCategoryButtonsRoot;
        public GameObject OpenInventoryButton;
        public GameObject CloseButton;

        public Color CategoryActiveColor;
        public Color CategoryInactiveColor;

        private Controllers.Characters.PlayerControllers.PlayerViewController _playerVC;

        /// <summary>
        /// Filled by InitButtons, and its first entry serves as the default category whenever the
        /// panel opens or an item is added.
        /// </summary>
        private List<CraftCategoryController> _buttonsList = new List<CraftCategoryController>();

        private CraftCategory _currentCategory;

        private List<ItemBase> _items = new List<ItemBase>();
        /// <summary>
        /// Maps each item to its slot view. SelectCategory and OnCraftSlotClicked walk this map, so
        /// an item without an entry has no slot.
        /// </summary>
        private Dictionary<ItemBase, CraftSlotController> _itemsGo = new Dictionary<ItemBase, CraftSlotController>();
        /// <summary>
        /// Holds the items that were learned rather than given by default; this is the list that
        /// gets saved.
        /// </summary>
        public List<ItemBase> LearnedItemsOnly = new List<ItemBase>();

        protected override void OnInitialize()
        {
            // Buttons must be collected before SelectCategory reads _buttonsList[0], which
            // requires at least one category button under CraftCategoryButtonsRoot.
            InitButtons();

            _playerVC = GameManager.LevelManager.Player;

            // Default blueprints are loaded first, so they come before learned ones in _items and
            // in the grid.
            LoadDefaultBlueprints();
            LoadLearnedBlueprints();

            foreach (var item in _items)
            {
                GameObject newView = GameResourcesManager.AddChildFromReference(Grid.gameObject, "CraftSlot");
                _itemsGo[item] = newView.GetComponent<CraftSlotController>();
                _itemsGo[item].Init(item, GameManager);
                // Links the slot to the scroll view so that dragging on a slot scrolls the list.
                newView.GetComponent<UIDragScrollView>().scrollView = ScrollView;
            }

            // Filters the new slots to the first category before the panel is hidden.
            SelectCategory(_buttonsList[0].gameObject);

            CraftDescriptionView.Initialize(GameManager);
            UIEventListener.Get(OpenInventoryButton).onClick += OpenInventoryButtonClicked;
            UIEventListener.Get(CloseButton).onClick += CloseButtonClicked;

            Hide();
        }

        protected override void OnShow()
        {
            // Switches the screen mode and locks player movement while the panel is open;
            // CloseButtonClicked undoes both.
            Player.PlayerUiController.GameScreenView.SetScreenModeIfItsNotEqualsCurrent("HUD_Inventory");
            Player.PlayerMovementController.Locked = true;


            CraftDescriptionView.UpdateView();
            // Resets the panel to the first category each time it opens.
            if (_buttonsList != null && _buttonsList.Count >0) SelectCategory(_buttonsList[0].gameObject);
        }

        /// <summary>
        /// Marks the button whose GameObject matches as selected and stores its category. A
        /// GameObject that matches no button, such as null, deselects every button and keeps the
        /// current category. Only slots of that category stay active.
        /// </summary>
        private void SelectCategory(GameObject go)
        {
            foreach (var categoryButton in _buttonsList)
            {
                if (categoryButton.gameObject == go)
                {
                    categoryButton.Select(true);
                    _currentCategory = categoryButton.Category;
                }
                else categoryButton.Select(false);
            }

            foreach (var slot in _itemsGo)
            {
                slot.Value.gameObject.SetActive(slot.Key.CraftCategory == _currentCategory);
            }
            // The grid is repositioned after visibility changes so hidden slots leave no gaps, and
            // then the scroll view is reset.
            Grid.Reposition();
            ScrollView.ResetPosition();

        }

        private void LoadDefaultBlueprints()
        {
            PlayerCommonParameters commonParameters = GameManager.DataManager.CommonParameters;
            foreach (string defaultBlueprint in commonParameters.DefaultBlueprints)
            {
                _items.Add(FactoryManager.ItemBasePool.GetItem(defaultBlueprint));
            }
        }

        private void LoadLearnedBlueprints()
        {
            List<string> loadedData = GameManager.LevelManager.Player.PlayerStatsController.BlueprintsData.LearnedBlueprints;

            foreach (var learnedBlueprint in loadedData)
            {
                _items.Add(FactoryManager.ItemBasePool.GetItem(learnedBlueprint));
                // The name is resolved a second time. GetItem returns the stored model both times,
                // so both lists hold the same instance.
                LearnedItemsOnly.Add(FactoryManager.ItemBasePool.GetItem(learnedBlueprint));
            }
        }

        private void OpenInventoryButtonClicked(GameObject go)
        {
            // Closes this panel first, which restores the screen mode and movement, and then shows
            // the player panel.
            CloseButtonClicked(null);
            _playerVC.PlayerUiController.GameScreenView.PlayerPanel.Show();
        }

        private void CloseButtonClicked(GameObject go)
         {
            _playerVC.PlayerUiController.GameScreenView.SwitchToPreviousScreenMode();
            _playerVC.PlayerMovementController.Locked = false;
            Hide();
        }


        public bool AddLearnedItem(ItemBase item)
        {
            // Duplicates are checked by name. The item is rejected if any learned item lists
            // item.Names[0]; for example, a learned item named [a, b] blocks a new item whose
            // first name is b. Names must have at least one entry.
            foreach (var j in LearnedItemsOnly) if (j.Names.Contains(item.Names[0])) return false;
            LearnedItemsOnly.Add(item);
            // AddItem runs its own check against all items. A default item learned again is
            // therefore recorded as learned and returns true, but gets no second slot.
            AddItem(item);
            return true;
        }

        public bool AddItem(ItemBase item)
        {
            foreach (var j in _items) if (j.Names.Contains(item.Names[0])) return false;

            _items.Add(item);
            // The slot is created right away because OnInitialize has already built the rest.
            // Reselecting the first category hides the new slot if its category differs.
            GameObject newView = GameResourcesManager.AddChildFromReference(Grid.gameObject, "CraftSlot");
            _itemsGo[item] = newView.GetComponent<CraftSlotController>();
            _itemsGo[item].Init(item, GameManager);
            newView.GetComponent<UIDragScrollView>().scrollView = ScrollView;
            Grid.Reposition();
            ScrollView.ResetPosition();
            SelectCategory(_buttonsList[0].gameObject);
            return true;
        }

        public void AddLearnedItems(ListItemBaseSaveModel inputList)
        {
            // Replaces the learned list from a save model and skips any name that resolves to
            // null. Entries already in _items and _itemsGo are kept, and slots are created only
            // for the restored learned items.
            LearnedItemsOnly = new List<ItemBase>();
            foreach (var item in inputList.Items)
            {
                ItemBase itemBase = FactoryManager.ItemBasePool.GetItem(item.ItemName);
                if (itemBase != null)
                {
                    _items.Add(itemBase);
                    LearnedItemsOnly.Add(itemBase);
                }
            }

            foreach (var item in LearnedItemsOnly)
            {
                GameObject newView = GameResourcesManager.AddChildFromReference(Grid.gameObject, "CraftSlot");
                _itemsGo[item] = newView.GetComponent<CraftSlotController>();
                _itemsGo[item].Init(item, GameManager);
                newView.GetComponent<UIDragScrollView>().scrollView = ScrollView;
            }
            // Null matches no button, so every button is deselected and slots are filtered by the
            // category that is already current.
            SelectCategory(null);
            Grid.Reposition();
            ScrollView.ResetPosition();

        }

        /// <summary>
        /// Compares items by reference. It selects the clicked item's slot, shows that item in the
        /// description view and deselects every other slot.
        /// </summary>
        public void OnCraftSlotClicked(ItemBase item)
        {
            foreach (var slot in _itemsGo)
            {
                if (slot.Key == item)
                {
                    slot.Value.Selected(true);
                    CraftDescriptionView.SetItem(item);
                }
                else slot.Value.Selected(false);
            }
        }

        public void InitButtons()
        {
            // Only active controllers are found, because includeInactive is not passed.
            CraftCategoryController[] buttons = CraftCategoryButtonsRoot.GetComponentsInChildren<CraftCategoryController>();
            foreach (var craftCategoryController in buttons)
            {
                craftCategoryController.Initialize(this);
                _buttonsList.Add(craftCategoryController);
                // A click passes the button's GameObject to SelectCategory.
                UIEventListener.Get(craftCategoryController.gameObject).onClick += SelectCategory;
            }          
        }

        public ListItemBaseSaveModel GetLearnedItems()
        {
            List<string> save = new List<string>();
            foreach (var item in LearnedItemsOnly)
            {
                // Each learned item is stored by its first name only.
                save.Add(item.Names[0]);
            }
            return new ListItemBaseSaveModel(save);
        }

        public void UpdatePanel()
        {
            ScrollView.ResetPosition();
            Grid.Reposition();
        }
    }
}
