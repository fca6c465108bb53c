/*
 * Decides what the player holds in hand and forwards input to the matching item controller.
 * Initialize stores the game manager and player, then creates one item controller component of
 * each kind on a child object, each paired with a hands controller. A quick slot click either uses
 * up a consumable or blueprint, or switches the current controller by item type and passes it the
 * holder. Only one controller is current at a time. Switching disables the old one and remembers
 * it with its item, so BackToPreviousItem can return to it. Clicks and the per-frame update go to
 * the current controller, so one must have been set first.
 */
using System;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.Items.SpecialItems;
using Assets.Scripts.Models.PlayerItems.ItemControllers;
using Assets.Scripts.Tools;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems {
    public class PlayerEquipmentController : MonoBehaviour {
        /// <summary>
        /// These hand rigs are public fields set from outside. InitializeItemControllers
        /// initializes each one and gives it to one or more item controllers, several of which
        /// share EmptyHands.
        /// </summary>
        public BaseHandsController NoHands;
        public BaseHandsController EmptyHands;
        public BaseHandsController MeleeHands;
        public BaseHandsController PistolHands;
        public BaseHandsController RifleHands;
        public BaseHandsController BowHands;
        public BaseHandsController RodHands;
        
        public SelectedItemState State { get; private set; }

        //item controllers
        private GameObject _itemControllersCarrier;
        private BaseItemController _emptyItemController;
        private BaseItemController _meleeItemController;
        private BaseItemController _pistolItemController;
        private BaseItemController _rifleItemController;
        private BaseItemController _bowItemController;
        private BaseItemController _rodItemController;
        private BaseItemController _groundplacedItemController;
        private BaseItemController _farmingItemController;
        private BaseItemController _constructionItemController;
        private BaseItemController _constructionPlanItemController;
        private BaseItemController _carItemController;
        private BaseItemController _grabItemController;
        
        /// <summary>
        /// The controller that receives clicks and updates; it stays null until the first switch.
        /// </summary>
        private BaseItemController _currentItemController;
        /// <summary>
        /// Set together with _prevSelectedItem each time the current controller is replaced, so
        /// BackToPreviousItem can restore both.
        /// </summary>
        private BaseItemController _previousItemController;
        private ItemHolder _prevSelectedItem;

        private GameManager _gameManager;
        private PlayerViewController _player;
        
        public Action<ItemFirearm, int, int, ItemAmmo> OnAmmoChange;

        /// <summary>
        /// Must run before any other member; it sets State to None and builds all controllers. The
        /// player is read from the level manager, so that must already exist.
        /// </summary>
        public void Initialize(GameManager gameManager) {
            _gameManager = gameManager;
            _player = _gameManager.LevelManager.Player;
            State = SelectedItemState.None;
            
            InitializeItemControllers();
        }

        private void InitializeItemControllers() {
            // Item controllers live on a child object placed at the parent's origin with unit
            // scale, so they follow this object.
            _itemControllersCarrier = new GameObject("ItemControllers");
            _itemControllersCarrier.transform.parent = transform;
            _itemControllersCarrier.transform.localPosition = Vector3.zero;
            _itemControllersCarrier.transform.localScale = Vector3.one;
            
            // Each hands controller is initialized before it is passed to an item controller
            // below.
            NoHands.Initialize();
            EmptyHands.Initialize();
            MeleeHands.Initialize();
            PistolHands.Initialize();
            RifleHands.Initialize();
            BowHands.Initialize();
            RodHands.Initialize();

            //создание обработчиков предметов
            _emptyItemController = _itemControllersCarrier.AddComponent<EmptyItemController>();
            _emptyItemController.Initialize(_gameManager, EmptyHands);

            _meleeItemController = _itemControllersCarrier.AddComponent<MeleeItemController>();
            _meleeItemController.Initialize(_gameManager, MeleeHands);

            _pistolItemController = _itemControllersCarrier.AddComponent<PistolItemController>();
            _pistolItemController.Initialize(_gameManager, PistolHands);

            _rifleItemController = _itemControllersCarrier.AddComponent<RifleItemController>();
            _rifleItemController.Initialize(_gameManager, RifleHands);

            // The ground-placed, farming, construction, plan and grab controllers all reuse
            // EmptyHands; the car controller gets NoHands.
            _groundplacedItemController = _itemControllersCarrier.AddComponent<GroundplacedItemController>();
            _groundplacedItemController.Initialize(_gameManager, EmptyHands);

            _farmingItemController = _itemControllersCarrier.AddComponent<FarmingItemController>();
            _farmingItemController.Initialize(_gameManager, EmptyHands);

            _constructionItemController = _itemControllersCarrier.AddComponent<ConstructionItemController>();
            _constructionItemController.Initialize(_gameManager, EmptyHands);

            _constructionPlanItemController = _itemControllersCarrier.AddComponent<ConstructionPlanItemController>();
            _constructionPlanItemController.Initialize(_gameManager, EmptyHands);

            _carItemController = _itemControllersCarrier.AddComponent<CarItemController>();
            _carItemController.Initialize(_gameManager, NoHands);

            _bowItemController = _itemControllersCarrier.AddComponent<BowItemController>();
            _bowItemController.Initialize(_gameManager, BowHands);

            _rodItemController = _itemControllersCarrier.AddComponent<RodItemController>();
            _rodItemController.Initialize(_gameManager, RodHands);

            _grabItemController = _itemControllersCarrier.AddComponent<GrabItemController>();
            _grabItemController.Initialize(_gameManager, EmptyHands);
        }

        /// <summary>
        /// Rejects breakable items worn down to a condition of 0.05 or less. Under water, only
        /// items flagged IsUsedUnderwater pass; above water, any item does.
        /// </summary>
        private bool CanSelectItem(ItemHolder itemHolder) {
            if (itemHolder.Item.IsBreakable && itemHolder.Condition <= 0.05)
                return false;
            
            if (_player.PlayerStatsController.IsUnderWater) {
                if (itemHolder.Item.IsUsedUnderwater)
                    return true;
                return false;
            }
            return true;
        }


        /// <summary>
        /// An empty slot, or a holder without an item, puts the hands back to empty. An item that
        /// fails CanSelectItem is ignored and the current selection stays.
        /// </summary>
        public void OnQuickSlotClicked(ItemHolder itemHolder) {
            if (itemHolder == null || itemHolder.Item == null) {
                SetEmptyHands();
                return;
            }

            //проверка, можно ли взять в правую руку предмет
            if (CanSelectItem(itemHolder)) {
                UseItem(itemHolder);
            }
        }

        /// <summary>
        /// Acts only while the stack has at least one unit. It applies the item to the player's
        /// stats, takes one unit off the stack, and adds each LeaveAfterUse entry (item name and
        /// amount) to the inventory through the factory. Returns false for an empty stack so the
        /// caller goes on to selection.
        /// </summary>
        private bool UseConsumableItem(ItemHolder itemHolder) {
            if (itemHolder.Item.IsConsumable && itemHolder.Amount > 0) {
                var itemConsumable = itemHolder.Item as ItemConsumable;
                _player.PlayerStatsController.ItemUsed(itemConsumable);
                itemHolder.Amount -= 1;
                if (itemConsumable.LeaveAfterUse != null) {
                    foreach (var keyValuePair in itemConsumable.LeaveAfterUse) {
                        _player.InventoryController.PlayerInventory.AddItem(
                            FactoryManager.ItemHolderFactory.GetItem(
                                keyValuePair.Key, 
                                keyValuePair.Value));
                    }
                }
                return true;
            }
            return false;
        }
        
        private bool UseItem(ItemHolder itemHolder) {
            // A consumable that was used, or any blueprint, ends here with false and leaves the
            // held item unchanged. A consumable with an empty stack falls through to selection.
            if (itemHolder.Item.IsConsumable) {
                if (UseConsumableItem(itemHolder)) return false;
            } else if (itemHolder.Item is ItemBlueprint) {
                if (UseBlueprint(itemHolder)) return false;
            }

            // Clicking the holder that is already selected changes nothing and returns false.
            if (itemHolder != _currentItemController.SelectedItem) { 
                if (itemHolder.Item is ItemHandy item) {
                    // Hand items need an in-hand prefab, and without one nothing is selected. With
                    // one, the result is true even if no branch below matches the subtype.
                    if (!string.IsNullOrEmpty(item.InHandPrefab)) {
                        // Pistols and rifles get their own controllers; firearms of any other
                        // category select nothing here.
                        if (item is ItemFirearm firearm) {
                            if (firearm.Category == WeaponCategory.Pistol) {
                                SetCurrentItemController(_pistolItemController);
                                _currentItemController.ItemWasSelected(itemHolder);
                            }
                            if (firearm.Category == WeaponCategory.Rifle) {
                                SetCurrentItemController(_rifleItemController);
                                _currentItemController.ItemWasSelected(itemHolder);
                            }
                        }
                        // Tools and torches share the melee controller.
                        if (item is ItemTool) {
                            SetCurrentItemController(_meleeItemController);
                            _currentItemController.ItemWasSelected(itemHolder);
                        }
                        if (item is ItemTorch) {
                            SetCurrentItemController(_meleeItemController);
                            _currentItemController.ItemWasSelected(itemHolder);
                        }
                        if (item is ItemBow) {
                            SetCurrentItemController(_bowItemController);
                            _currentItemController.ItemWasSelected(itemHolder);
                        }
                        if (item is ItemFishingRod) {
                            SetCurrentItemController(_rodItemController);
                            _currentItemController.ItemWasSelected(itemHolder);
                        }
                        return true;
                    }
                } else {
                    if (itemHolder.Item is ItemGroundPlaced) {
                        // Farming items get their own controller and are checked before the
                        // general ground-placed one.
                        if (itemHolder.Item is ItemFarming) {
                            SetCurrentItemController(_farmingItemController);
                            _currentItemController.ItemWasSelected(itemHolder);
                            return true;
                        }
                        SetCurrentItemController(_groundplacedItemController);
                        _currentItemController.ItemWasSelected(itemHolder);
                        return true;
                    }

                    if (itemHolder.Item is ItemConstruction) {
                        SetCurrentItemController(_constructionItemController);
                        _currentItemController.ItemWasSelected(itemHolder);
                        return true;
                    }

                    // Custom constructions go to the same controller as regular constructions.
                    if (itemHolder.Item is ItemConstructionCustom) {
                        SetCurrentItemController(_constructionItemController);
                        _currentItemController.ItemWasSelected(itemHolder);
                        return true;
                    }

                    // Construction plans switch controller, but unlike the branches above, the
                    // method still returns false.
                    if (itemHolder.Item is ItemConstructionPlan) {
                        SetCurrentItemController(_constructionPlanItemController);
                        _currentItemController.ItemWasSelected(itemHolder);
                    }
                }
            }

            return false;
        }
        
         /// <summary>
         /// Returns true for any blueprint, learned or not, so UseItem stops. One unit is spent,
         /// and the blueprint recorded, only when the craft panel accepts the item it teaches.
         /// </summary>
         private bool UseBlueprint(ItemHolder itemHolder) {
             if (itemHolder.Item is ItemBlueprint) {
                var itemBlueprint = itemHolder.Item as ItemBlueprint;
                var newItemBase = FactoryManager.ItemBasePool.GetItem(itemBlueprint.Item);
                if (_player.PlayerUiController.GameScreenView.CraftPanel.AddLearnedItem(newItemBase)) {
                    itemHolder.Amount -= 1;
                    _player.PlayerStatsController.BlueprintsData.AddLearnedBlueprint(itemBlueprint.Item);
                }

                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Switches to empty hands when the quick slots panel reports no active item while the
        /// current controller still holds one.
        /// </summary>
        public void UpdateItem() {
            if (!_player.PlayerUiController.GameScreenView.QuickSlotsPanel.HasActiveItem()) {
                if (_currentItemController.SelectedItem != null)
                    SetEmptyHands();
            }
        }

        public void AttackClicked() => _currentItemController.AttackClicked();

        public void ReloadClicked() => _currentItemController.ReloadClicked();
        
        public void PlusClicked() => _currentItemController.PlusClicked();

        public void MinusClicked() => _currentItemController.MinusClicked();

        public void RotateClicked() => _currentItemController.RotateClicked();

        public void GridClicked(bool state) => _currentItemController.GridClicked(state);

        public void ShowItemMenuClicked() => _currentItemController.ShowItemMenuClicked();
        
        public void ReloadFinished() => _currentItemController.ReloadFinished();

        public BaseItemController GetCurrentItemController() => _currentItemController;

        /// <summary>
        /// Before switching, the outgoing controller and its selected item are saved and the
        /// controller is disabled. Switching to the same controller records it as its own
        /// predecessor. Only the empty controller is given its null selection here; callers select
        /// items on other controllers themselves.
        /// </summary>
        private void SetCurrentItemController(BaseItemController itemController) {
            if (_currentItemController != null) {
                _prevSelectedItem = _currentItemController.SelectedItem;
                _previousItemController = _currentItemController;
                _currentItemController.DisableController();
            }
            _currentItemController = itemController;
            if (_currentItemController == _emptyItemController) {
                _emptyItemController.ItemWasSelected(null);
            }
        }

        /// <summary>
        /// Switches to the controller paired with NoHands and selects nothing in it.
        /// </summary>
        public void SetCarHands() {
            SetCurrentItemController(_carItemController);
            _carItemController.ItemWasSelected(null);
        }

        /// <summary>
        /// For going under water: an item not usable there is swapped for empty hands, and empty
        /// hands stay as they are.
        /// </summary>
        public void UnderwaterOn() {
            if (_currentItemController.SelectedItem != null)
            {
                if (!_currentItemController.SelectedItem.Item.IsUsedUnderwater)
                    SetEmptyHands();
            }
        }

        public void SetEmptyHands() => SetCurrentItemController(_emptyItemController);

        public void DisableCurrentController() => _currentItemController.DisableController();

        public void EnableCurrentController() => _currentItemController.EnableController();

        public void BackToPreviousItem() {
            // Copied first, because SetCurrentItemController overwrites _prevSelectedItem with the
            // item of the controller being left.
            var prevItem = _prevSelectedItem;
            SetCurrentItemController(_previousItemController);
            _currentItemController.ItemWasSelected(prevItem);
        }

        /// <summary>
        /// Unity frame callback. The current controller is ticked with the frame time only while
        /// the player camera is enabled, and nothing runs before a controller has been set.
        /// </summary>
        private void Update() {
            if (_currentItemController != null) {
                if (_player.PlayerCameraFxController.PlayerCamera.enabled) {
                    _currentItemController.ManualUpdate(Time.deltaTime);    
                }
            }
        }

        /// <summary>
        /// Switches to the grab controller with no item, then gives it the grabbed object's
        /// transform. The cast holds because that field is created as a GrabItemController.
        /// </summary>
        public void GrabItem(GameObject grabGameObject) {
            SetCurrentItemController(_grabItemController);
            _grabItemController.ItemWasSelected(null);
            ((GrabItemController)_grabItemController).SetGrabbedItem(grabGameObject.transform);
        }
        
        /// <summary>
        /// Release goes through the grab controller's attack handling. Returns false, doing
        /// nothing, when grabbing is not active.
        /// </summary>
        public bool StopGrabItem() {
            if (_currentItemController is GrabItemController) {
                _currentItemController.AttackClicked();
                return true;
            }
            return false;
        }
    }
}
