/*
 * Central player component that builds and owns the player's sub-controllers and drives them every
 * frame. Init must run first: it fetches the movement and equipment components from this
 * GameObject, creates the other controllers with the shared GameManager, and only then sets
 * Initialized. LinkPlayerUi adds the UI layer afterwards. Most public methods forward to a single
 * sub-controller, and the two world-object methods also need LinkPlayerUi to have run.
 */
using System;
using Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions;
using Assets.Scripts.Controllers.PlayerControls;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.PlayerItems;
using Assets.Scripts.UI.GameUi.HUD;
using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    public class PlayerViewController : MonoBehaviour
    {
        public Transform CachedTransform { get; private set; }

        public GameManager GameManager { get; protected set; }

        public PlayerDataSerializationController DataSerializationController { get; private set; }

        public PlayerMovementController PlayerMovementController { get; private set; }

        public PlayerCraftController CraftController { get; protected set; }

        public PlayerCameraFxController PlayerCameraFxController { get; private set; }

        public PlayerStatsController PlayerStatsController { get; protected set; }

        public PlayerWorldInteractionController WorldInteractionController { get; protected set; }

        public PlayerInventoryController InventoryController { get; protected set; }

        public InputController InputController { get; protected set; }

        public PlayerEquipmentController PlayerEquipmentController { get; private set; }

        public PlayerUiController PlayerUiController { get; private set; }

        /// <summary>
        /// Set true only at the end of Init; OnUpdate returns early until then, so the frame update
        /// never reaches controllers that have not been created yet.
        /// </summary>
        public bool Initialized { get; private set; }

        /// <summary>
        /// The current timed action; UpdatePlayerActions advances it each frame and clears it once
        /// it reports IsDone.
        /// </summary>
        public BasePlayerAction CurrentPlayerAction { get; set; }


        public void Init(GameManager gameManager)
        {
            GameManager = gameManager;

            CachedTransform = transform;

            // GetComponent means a PlayerMovementController must already be attached to this
            // GameObject; unlike the plain controllers below, it is not constructed here.
            PlayerMovementController = GetComponent<PlayerMovementController>();
            PlayerMovementController.Initialize(GameManager);

            DataSerializationController = new PlayerDataSerializationController(GameManager);

            CraftController = new PlayerCraftController(GameManager);

            PlayerCameraFxController = new PlayerCameraFxController(GameManager);
            PlayerCameraFxController.InitializeScreenEffectsController();

            PlayerStatsController = new PlayerStatsController(GameManager);

            WorldInteractionController = new PlayerWorldInteractionController(GameManager);

            InventoryController = new PlayerInventoryController(GameManager);

            InputController = new InputController(GameManager);

            // Like movement, this is fetched from this GameObject, so it must already be attached;
            // it is initialized last, just before Initialized is set.
            PlayerEquipmentController = GetComponent<PlayerEquipmentController>();
            PlayerEquipmentController.Initialize(GameManager);

            Initialized = true;
        }

        public void LinkPlayerUi()
        {
            // Needs Init to have run, because it passes GameManager on and then calls
            // PlayerEquipmentController; CreateWorldObject and CreateWorldObjectFromRecipe depend
            // on the PlayerUiController set here.
            PlayerUiController = gameObject.AddComponent<PlayerUiController>();
            PlayerUiController.Init(GameManager);

            PlayerEquipmentController.SetEmptyHands();
        }

        /// <summary>
        /// Starting state for a fresh game: resets play-time tracking, adds five starting item
        /// stacks (for example 3 antidotes and 5 water bottles) and resets the airdrop day. The
        /// stats and inventory controllers must already exist, so Init comes first.
        /// </summary>
        public void SetNewGameSettings()
        {
			PlayerStatsController.StartGameTime = DateTime.Now;
            PlayerStatsController.TotalSecondsPlayed = 0;

            InventoryController.PlayerInventory.AddItem(FactoryManager.ItemHolderFactory.GetItem("knife", 1));
            InventoryController.PlayerInventory.AddItem(FactoryManager.ItemHolderFactory.GetItem("antidote", 3));
            InventoryController.PlayerInventory.AddItem(FactoryManager.ItemHolderFactory.GetItem("water_bottle", 5));
            InventoryController.PlayerInventory.AddItem(FactoryManager.ItemHolderFactory.GetItem("canned_food_fish", 4));
            InventoryController.PlayerInventory.AddItem(FactoryManager.ItemHolderFactory.GetItem("keycard_green", 1));

            PlayerStatsController.LastAirDropDay = 0;
        }

        void Update()
        {
            OnUpdate(Time.deltaTime);
        }

        /// <summary>
        /// Frame pipeline, skipped entirely before Init finishes or while the stats controller
        /// reports the player inactive. The order is stats, world interaction, current action,
        /// movement, input, then crafting, so the action runs after world interaction and before
        /// movement and input.
        /// </summary>
        protected void OnUpdate(float deltaTime)
        {
            if (!Initialized) return;
            if (!PlayerStatsController.IsPlayerActive()) return;

            PlayerStatsController.UpdateMainPlayerStats(deltaTime);

            WorldInteractionController.ManualUpdate(deltaTime);

            UpdatePlayerActions(deltaTime);

            PlayerMovementController.ManualUpdate(deltaTime);

            InputController.ManualUpdate(deltaTime);

            CraftController.ManualUpdate(deltaTime);
        }

        private void UpdatePlayerActions(float deltaTime)
        {
            if (CurrentPlayerAction != null)
            {
                CurrentPlayerAction.OnUpdate(deltaTime);
                // IsDone is checked right after the action's update, so a finished action is
                // dropped in the same frame and is not updated again.
                if (CurrentPlayerAction.IsDone) CurrentPlayerAction = null;
            }
        }

        public void LockRotation(bool enableLock)
        {
            PlayerMovementController.Locked = enableLock;
        }

        /// <summary>
        /// DisplayManager calls this every frame during a level, following the open screen's lock
        /// flag and its dialogs.
        /// </summary>
        public void LockMovement(bool enableLock)
        {
            PlayerMovementController.Locked = enableLock;
        }
        
        public void UseItem(ItemHolder itemHolder)
        {
            PlayerEquipmentController.OnQuickSlotClicked(itemHolder);
        }

        public void MakeDamage(float damage)
        {
            PlayerStatsController.MakeDamage(damage);
        }

        public void CreateWorldObject(ItemHolder itemHolder)
        {
            // Drops the item through the drop place in the game screen's equipment panel, so
            // PlayerUiController and that screen must exist, meaning LinkPlayerUi has run.
            PlayerUiController.GameScreenView.PlayerPanel.EquipmentPanel.DropPlace.CreateWorldObject(itemHolder);
        }

        public void CreateWorldObjectFromRecipe(ItemBase item)
        {
            PlayerUiController.GameScreenView.PlayerPanel.EquipmentPanel.DropPlace.CreateWorldObjectsFromRecipe(item);
        }

        public void SetWorkbench(WorkbenchController workbenchController)
        {
            CraftController.SetWorkbench(workbenchController);
        }

        public void UnsetWorkbench(WorkbenchController workbenchController)
        {
            CraftController.UnsetWorkbench(workbenchController);
        }

        public void SetAutoAimMode(bool enable)
        {
            WorldInteractionController.AutoAimMode = enable;
        }
    }
}
