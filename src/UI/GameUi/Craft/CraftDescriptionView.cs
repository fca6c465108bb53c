/*
 * Shows one craftable item's icon, amount and recipe, and drives starting, cancelling and skipping
 * a craft through the player's craft controller. The view has three layouts: NoItemSelected,
 * ReadyToCraft and CraftInProgress. Each Set...ViewState method switches the visible controls and
 * records the current layout in _viewState. SetItem and the button handlers move between layouts.
 * Update also polls the craft controller every frame, so a craft that starts or ends by other
 * means still switches the layout.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.GameUi.HUD;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.Craft
{
    public class CraftDescriptionView : UiBaseWidget
    {
        public CraftDescriptionProgressView ProgressView;
        public GameObject StartCraftButton;
        public GameObject PlusButton;
        public GameObject MinusButton;
        public SkipButtonController SkipButton;
        public UILabel ItemAmountLabel;
        public UISprite ItemIcon;
        public UILabel StartCraftLabel;
        public CraftRecipeView RecipeView;

        private ItemBase _item;
        /// <summary>
        /// Craft quantity, reset to 1 by SetItem. The plus and minus handlers keep it in the range
        /// 1 to 50.
        /// </summary>
        private int _itemAmount;
        /// <summary>
        /// Written last by each Set...ViewState method. SetItem, OnStartCraftClicked and Update
        /// branch on it.
        /// </summary>
        private CraftDescriptionViewState _viewState;


        protected override void OnInitialize()
        {
            UIEventListener.Get(PlusButton).onClick += OnPlusClicked;
            UIEventListener.Get(MinusButton).onClick += OnMinusClicked;
            UIEventListener.Get(SkipButton.gameObject).onClick += OnSkipCraftClicked;
            UIEventListener.Get(StartCraftButton).onClick += OnStartCraftClicked;

            ProgressView.Initialize(GameManager);
            RecipeView.Initialize(GameManager);
            // Starts with no item shown, so nothing can be crafted until SetItem is called.
            SetNoItemSelectedViewState();
        }

        public void SetItem(ItemBase item)
        {
            // Ignoring new selections while a craft runs keeps the shown item and amount tied to
            // the active craft.
            if (_viewState == CraftDescriptionViewState.CraftInProgress)
                return;

            _item = item;
            _itemAmount = 1;

            // On the first selection, the layout switch also calls UpdateView, so the view is
            // refreshed twice on that path.
            if (_viewState == CraftDescriptionViewState.NoItemSelected)
                SetReadyForCraftViewState();

            UpdateView();

            _viewState = CraftDescriptionViewState.ReadyToCraft;
        }

        public void UpdateView()
        {
            // Before any SetItem, or after the NoItemSelected layout clears the item, there is
            // nothing to draw. UpdateRecipeView below depends on this check, since it reads _item
            // directly.
            if (_item == null)
                return;

            ItemIcon.spriteName = _item.Icon;
            GameHelper.SetSpriteSizeByHeight(ItemIcon, 150, 150);
            ItemAmountLabel.text = "x" + _itemAmount;
            // The skip button is visible only in the CraftInProgress layout, so its visibility
            // decides the button caption.
            StartCraftLabel.text = Localization.Get(SkipButton.gameObject.activeSelf ? "ui-cancel_craft" : "ui-start_craft");
            UpdateRecipeView();
        }

        /// <summary>
        /// Expects _item to be set. An item whose recipe is null or empty hides the recipe view
        /// instead of showing it.
        /// </summary>
        public void UpdateRecipeView()
        {
            if (_item.Recipe != null && _item.Recipe.Count > 0)
            {
                RecipeView.SetItemRecipe(_item.Recipe, _itemAmount);
                RecipeView.Enable();
            }
            else
                RecipeView.Disable();
        }

        private void OnPlusClicked(GameObject go)
        {
            _itemAmount++;
            // Wraps around: pressing plus at 50 gives 1.
            if (_itemAmount > 50)
                _itemAmount = 1;
            UpdateView();
        }

        private void OnMinusClicked(GameObject go)
        {
            _itemAmount--;
            // Wraps around: pressing minus at 1 gives 50.
            if (_itemAmount < 1)
                _itemAmount = 50;
            UpdateView();
        }

        private void OnSkipCraftClicked(GameObject go)
        {
            GameManager.LevelManager.Player.CraftController.SkipCraft();
        }

        /// <summary>
        /// The same button starts or cancels a craft, depending on the layout. In NoItemSelected it
        /// does nothing.
        /// </summary>
        private void OnStartCraftClicked(GameObject go)
        {
            if (_viewState == CraftDescriptionViewState.ReadyToCraft)
            {
                var player = GameManager.LevelManager.Player;
                var errorState = GameManager.LevelManager.Player.CraftController.CanStartCraft(_item, _itemAmount);
                if (errorState == TryToStartCraftState.HasCurrentCraft)
                    player.PlayerUiController.ShowLogText(Localization.Get("ui-has_current_craft"));
                else if (errorState == TryToStartCraftState.NeedWorkbench)
                    player.PlayerUiController.ShowLogText(Localization.Get("ui-need_workbench_to_craft"));
                else if (errorState == TryToStartCraftState.NotEnoughResources)
                    player.PlayerUiController.ShowLogText(Localization.Get("ui-not_enough_resources_to_craft"));

                // Any result other than Ok stops here, even one with no message above.
                if (errorState != TryToStartCraftState.Ok)
                    return;

                player.CraftController.StartNewCraft(_item, _itemAmount);
                // Switching the layout here avoids waiting for Update to notice the new current
                // craft.
                SetCraftInProgressViewState();
            }
            else if (_viewState == CraftDescriptionViewState.CraftInProgress)
            {
                GameManager.LevelManager.Player.CraftController.CancelCraft();
                // Cancelling returns to ReadyToCraft with the same item and amount, so the craft
                // can be restarted at once.
                SetReadyForCraftViewState();
            }


        }

        private void Update()
        {
            // The view stops polling while it is hidden.
            if (!gameObject.activeInHierarchy)
                return;

            var craftController = GameManager.LevelManager.Player.CraftController;
            // A craft that is running but not shown forces the CraftInProgress layout. When the
            // craft ends (finished, skipped or cancelled elsewhere), the view falls back to
            // ReadyToCraft, keeping the item and amount.
            if (craftController.CurrentCraft != null)
            {
                // The check stops the layout from being rebuilt on every frame.
                if(_viewState != CraftDescriptionViewState.CraftInProgress)
                    SetCraftInProgressViewState();

                // The skip price is refreshed every frame, so it follows changes during the craft.
                SkipButton.SkipPriceLabel.text = "x" + craftController.CurrentCraft.GetSkipPrice();
            }
            else if(_viewState == CraftDescriptionViewState.CraftInProgress)
                SetReadyForCraftViewState();
        }

        #region View state methods
        private void SetNoItemSelectedViewState()
        {
            ItemIcon.enabled = false;
            ItemAmountLabel.text = string.Empty;
            RecipeView.Disable();
            ProgressView.Disable();

            PlusButton.SetActive(false);
            MinusButton.SetActive(false);
            SkipButton.gameObject.SetActive(false);
            // Clearing the item makes UpdateView return early until the next SetItem.
            _item = null;

            StartCraftLabel.text = Localization.Get("ui-start_craft");

            _viewState = CraftDescriptionViewState.NoItemSelected;
        }

        /// <summary>
        /// The icon and amount label are left as they were. Plus and minus are hidden, so the
        /// amount can't change mid-craft.
        /// </summary>
        private void SetCraftInProgressViewState()
        {
            ItemIcon.enabled = true;
            RecipeView.Enable();
            ProgressView.Enable();

            PlusButton.SetActive(false);
            MinusButton.SetActive(false);
            SkipButton.gameObject.SetActive(true);
            
            StartCraftLabel.text = Localization.Get("ui-cancel_craft");

            _viewState = CraftDescriptionViewState.CraftInProgress;
        }

        private void SetReadyForCraftViewState()
        {
            ItemIcon.enabled = true;
            RecipeView.Enable();
            ProgressView.Disable();

            PlusButton.SetActive(true);
            MinusButton.SetActive(true);
            SkipButton.gameObject.SetActive(false);

            StartCraftLabel.text = Localization.Get("ui-start_craft");

            // Runs after the skip button is hidden, so the caption UpdateView picks reads start
            // craft, not cancel craft.
            UpdateView();

            _viewState = CraftDescriptionViewState.ReadyToCraft;
        }
        #endregion
    }
}
