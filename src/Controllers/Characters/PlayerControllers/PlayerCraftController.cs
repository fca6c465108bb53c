/*
 * Runs at most one craft at a time for the player. A craft is started after inventory and
 * workbench checks, and its recipe resources are taken up front. ManualUpdate advances it each
 * frame and finishes it once progress reaches 1. Finishing puts the output in the bag, drops what
 * does not fit into the world, and updates achievements. While a workbench is set, the running
 * craft's speed coefficient is 3 instead of 1. That value is applied at start, on ResumeOldCraft's
 * argument, and whenever the workbench is set or unset.
 */
using System;
using System.Linq;
using Assets.Scripts.Models.CraftModels;
using static Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    public class PlayerCraftController 
    {
        private GameManager _gameManager;
        private PlayerViewController _player;

        /// <summary>
        /// Assigned to CurrentCraft.SpeedCoeff while CurrentWorkbench is set.
        /// </summary>
        private const float WORKBENCH_CRAFT_TIME_MULTIPLIER = 3f;
        private const float STANDARD_CRAFT_TIME_MULTIPLIER = 1f;

        public WorkbenchController CurrentWorkbench { get; private set; }
        /// <summary>
        /// Null means idle; a non-null craft blocks CanStartCraft with HasCurrentCraft.
        /// </summary>
        public CurrentCraft CurrentCraft;

        public PlayerCraftController(GameManager gameManager)
        {
            _gameManager = gameManager;
            _player = _gameManager.LevelManager.Player;
        }

        /// <summary>
        /// Returns without any signal on every non-Ok state. CurrentCraft must be created before
        /// PayCraftPrice, which reads its Item and ItemAmount.
        /// </summary>
        public void StartNewCraft(ItemBase item, int amountItems)
        {
            if (CanStartCraft(item, amountItems) != TryToStartCraftState.Ok)
                return;

            CurrentCraft = new CurrentCraft();
            // The item's first name is what identifies the craft.
            CurrentCraft.SetData(item.Names[0], amountItems);

            if (CurrentWorkbench != null)
                CurrentCraft.SpeedCoeff = WORKBENCH_CRAFT_TIME_MULTIPLIER;

            PayCraftPrice();
            OnCraftStarted();
        }

        /// <summary>
        /// Restores a craft without checks or payment, taking start time and speed from the caller
        /// instead of from the workbench state.
        /// </summary>
        public void ResumeOldCraft(string itemName, int amount, DateTime startTime, float speedCoeff = 1f)
        {
            CurrentCraft = new CurrentCraft();
            CurrentCraft.SetData(itemName, amount);
            CurrentCraft.SetStartTime(startTime,speedCoeff); 
        }

        /// <summary>
        /// Refunds the full recipe times the amount, whatever the progress; a recipe of 2 wood with
        /// amount 3 returns 6 wood. It does nothing when idle.
        /// </summary>
        public void CancelCraft()
        {
            if (CurrentCraft != null)
            {
                foreach (var needRes in CurrentCraft.Item.Recipe)
                {
                    _player.InventoryController.PlayerInventory.AddItem(needRes.Key, needRes.Value * CurrentCraft.ItemAmount);
                }
                CurrentCraft = null;
            }
        }

        /// <summary>
        /// If PayPrice fails, the craft is untouched. Otherwise the next ManualUpdate finishes it
        /// once its progress reports 1 or more.
        /// </summary>
        public void SkipCraft()
        {
            if (CurrentCraft != null)
            {
                var skipPrice = CurrentCraft.GetSkipPrice();
                if (_gameManager.GameMoney.PayPrice(skipPrice))
                    CurrentCraft.SkipTimeFull();
            }
        }

        /// <summary>
        /// The check order decides which reason is returned: running craft, then workbench, then
        /// resources. A need of 2 per item with amount 3 is 6, so holding 5 gives
        /// NotEnoughResources. A null or empty recipe passes.
        /// </summary>
        public virtual TryToStartCraftState CanStartCraft(ItemBase item, int amountItems)
        {
            if (CurrentCraft != null)
                return TryToStartCraftState.HasCurrentCraft;

            if (item.NeedWorkbench && CurrentWorkbench == null)
                return TryToStartCraftState.NeedWorkbench;

            if (item.Recipe != null && item.Recipe.Count > 0)
            {
                foreach (var needRes in item.Recipe)
                {
                    int currentAmount = _player.InventoryController.PlayerInventory.GetAmountResourceByName(needRes.Key);

                    if (currentAmount < Mathf.CeilToInt((float)(needRes.Value * amountItems)))
                        return TryToStartCraftState.NotEnoughResources;
                }
            }

            return TryToStartCraftState.Ok;
        }

        private void OnCraftStarted()
        {
        }

        /// <summary>
        /// AddItemsPack returns the count that did not fit, and that remainder is spawned as one
        /// item holder at the drop place. CurrentCraft is cleared last because every step above
        /// reads it.
        /// </summary>
        private void OnCraftFinished()
        {
            int restItems = _player.InventoryController.PlayerInventory.BagInventory.AddItemsPack(CurrentCraft.Item, CurrentCraft.ItemAmount);

            if (restItems > 0)
                _player.PlayerUiController.GameScreenView.PlayerPanel.EquipmentPanel.DropPlace.CreateWorldObject(
                    ItemHolderFactory.CreateItemHolder(CurrentCraft.Item, restItems));

            if (CurrentCraft.Item.Names.Contains("Wood Plank"))
                _gameManager.DataManager.SocialManager.AchievementsController.Increment(Models.AchievementType.Workman, CurrentCraft.ItemAmount);
            else if (CurrentCraft.Item.Names.Contains("Well"))
                _gameManager.DataManager.SocialManager.AchievementsController.Unlock(Models.AchievementType.Watermage);

            _player.InventoryController.PlayerInventory.BagInventory.ChangedAndNeedsRefresh = true;
            _player.PlayerUiController.GameScreenView.QuickSlotsPanel.Refresh();

            CurrentCraft = null;
        }

        /// <summary>
        /// Removes value × amount of each recipe resource, resolved by name through ItemBasePool.
        /// It then flags the bag and refreshes the quick slots so the UI shows the loss.
        /// </summary>
        private void PayCraftPrice()
        {
            foreach (var needRes in CurrentCraft.Item.Recipe)
            {
                _player.InventoryController.PlayerInventory.RemoveAmountResource(ItemBasePool.GetItem(needRes.Key), needRes.Value * CurrentCraft.ItemAmount);
            }
            _player.InventoryController.PlayerInventory.BagInventory.ChangedAndNeedsRefresh = true;
            _player.PlayerUiController.GameScreenView.QuickSlotsPanel.Refresh();
        }

        /// <summary>
        /// Must be called every frame by the owner; without it a craft never finishes.
        /// </summary>
        public void ManualUpdate(float deltaTime)
        {
            if (CurrentCraft != null)
            {
                CurrentCraft.Update(deltaTime);
                if (CurrentCraft.GetTotalProgress() >= 1f)
                    OnCraftFinished();
            }
        }

        /// <summary>
        /// Only the first workbench is kept; setting another while one is held is ignored.
        /// </summary>
        public void SetWorkbench(WorkbenchController workbenchController)
        {
            if (CurrentWorkbench == null)
            {
                CurrentWorkbench = workbenchController;
                _player.PlayerUiController.EnableWorkbenchMarker(true);

                if (CurrentCraft != null)
                    CurrentCraft.SpeedCoeff = WORKBENCH_CRAFT_TIME_MULTIPLIER;
            }
        }

        /// <summary>
        /// Clears only when the same instance leaves, so leaving a different workbench keeps the
        /// current one.
        /// </summary>
        public void UnsetWorkbench(WorkbenchController workbenchController)
        {
            if (CurrentWorkbench == workbenchController)
            {
                CurrentWorkbench = null;
                _player.PlayerUiController.EnableWorkbenchMarker(false);

                if (CurrentCraft != null)
                    CurrentCraft.SpeedCoeff = STANDARD_CRAFT_TIME_MULTIPLIER;
            }
        }
    }
}
