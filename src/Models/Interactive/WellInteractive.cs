/*
 * Runs a well that converts resources without fuel: items in a two-slot source inventory whose
 * conversion names the well are taken one at a time. After 30 seconds each, the result is added to
 * a two-slot destination inventory. Init must run first and creates the inventories and the
 * ItemProcessStatus shared with StartAction, Update, SkipIteration and the WellPanel opened by
 * Use. Conversion stops by itself once no matching source item is left. Processing state can be
 * saved and restored through a save model, and the well can be hit until removed and carried.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.UI.GameUi.GameInventory;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models.Interactive {
    public class WellInteractive : MonoBehaviour, IInitializable, IBaseInteractive, IHitable, IInventoryThing, IMoveable, IStartable, IProcessingItemThing {

        public int GlobalId { get; set; }
        public GameObject MainGameObject { get; set; }
        public float StrengthPoints;

        public Inventory SourceInventory;
        public Inventory DestinationInventory;

        /// <summary>
        /// Captured once in Init from StrengthPoints; SetMaxHp does not change it.
        /// </summary>
        private float _maxHp;

        private Transform _oldParentTransform;
        private GameManager _gameManager;
        private WellPanel _panel;

        private ItemProcessStatus _processStatus;

        private const int SOURCE_INV_SLOTS_AMOUNT = 2;
        private const int DEST_INV_SLOTS_AMOUNT = 2;

        private bool _isInitialized;

        public void Init(GameManager gameManager) {
            _gameManager = gameManager;
            MainGameObject = gameObject;

            SourceInventory = new Inventory();
            DestinationInventory = new Inventory();

            SourceInventory.Init(SOURCE_INV_SLOTS_AMOUNT);
            DestinationInventory.Init(DEST_INV_SLOTS_AMOUNT);

            _maxHp = StrengthPoints;
            _processStatus = new ItemProcessStatus();
            _processStatus.FullResourceConversionTime = 30f;
            _processStatus.SkipPrice = 0;
            // No fuel times are set because the well never burns fuel.
            _processStatus.FullSkipPrice = 20;
            StopAction();

            _isInitialized = true;
        }

        /// <summary>
        /// Running requires a loaded item: if none is loaded and no source item matches, OnProgress
        /// stays false.
        /// </summary>
        public void StartAction() {
            if(_processStatus.OnProgress) return;
            ProcessSourceItem();
            _processStatus.OnProgress = _processStatus.ItemProcessing != null;
        }

        /// <summary>
        /// Finishes the loaded item early when SkipPrice, set by Update, is above zero and the
        /// player's money covers it.
        /// </summary>
        public void SkipIteration() {
            if(_processStatus.ItemProcessing != null && _processStatus.SkipPrice > 0) {
                int currentPlayerRp = _gameManager.GameMoney.GetMoneyAmount();
                if(currentPlayerRp >= _processStatus.SkipPrice) {
                    _gameManager.GameMoney.WriteMoney(currentPlayerRp - _processStatus.SkipPrice, -_processStatus.SkipPrice);
                    FinalizeItem();
                }
            }
        }

        /// <summary>
        /// Takes one unit from the first source slot whose resource converts in the well, emptying
        /// the slot at zero.
        /// </summary>
        private void ProcessSourceItem() {
            if(_processStatus.ItemProcessing != null) {
                return;
            }

            for(int i = 0; i < SourceInventory.Slots.Count; i++) {
                ItemHolder ih = SourceInventory.Slots[i].PlacedItem;
                if(ih != null && ih.Amount > 0 && ih.Item is ItemResource) {
                    ItemResource resItem = ih.Item as ItemResource;
                    if(resItem.Conversion != null && resItem.Conversion.ConverterType == "well") {
                        _processStatus.ItemProcessing = resItem;
                        _processStatus.CurrentResourceConversionTime = 0;
                        ih.Amount--;
                        if(ih.Amount == 0) {
                            SourceInventory.Slots[i].PlacedItem = null;
                        }

                        return;
                    }
                }
            }

            // No match: the well stops, which is how a batch ends after FinalizeItem delivers its
            // last item.
            if(_processStatus.OnProgress)
                StopAction();
        }

        public ItemProcessStatus GetWorkStatus() {
            return _processStatus;
        }

        private void Update() {
            if(!_isInitialized)
                return;

            if(_processStatus.OnProgress) {
                float delta = Time.deltaTime;

                if(_processStatus.ItemProcessing != null) {
                    _processStatus.CurrentResourceConversionTime += delta;
                    // At 10 of 30 seconds the price is ceil(20 × 20 / 30) = ceil(13.33) = 14,
                    // shrinking to 0 as the item completes.
                    _processStatus.SkipPrice = Mathf.CeilToInt(_processStatus.FullSkipPrice * (_processStatus.FullResourceConversionTime - _processStatus.CurrentResourceConversionTime) / _processStatus.FullResourceConversionTime);
                    if(_processStatus.CurrentResourceConversionTime >= _processStatus.FullResourceConversionTime) {
                        FinalizeItem();
                    }
                }
            }
        }

        /// <summary>
        /// Delivers every ConvertResult entry to DestinationInventory, clears the loaded item, then
        /// loads the next one or stops.
        /// </summary>
        private void FinalizeItem() {
            foreach(KeyValuePair<string, int> pair in (_processStatus.ItemProcessing as ItemResource).Conversion.ConvertResult) {
                PlaceResult(FactoryManager.ItemHolderFactory.GetItem(pair.Key, pair.Value));
            }
            _processStatus.ItemProcessing = null;
            _processStatus.CurrentResourceConversionTime = 0;
            ProcessSourceItem();

            if(_panel != null)
                _panel.Refresh();
        }

        /// <summary>
        /// Only clears the running flag; the loaded item and its elapsed time stay for a later
        /// StartAction.
        /// </summary>
        public void StopAction() {
            _processStatus.OnProgress = false;
        }

        public bool Use(PlayerViewController pvc = null) {
            PlayerViewController player = _gameManager.LevelManager.Player;
            _panel = player.PlayerUiController.GameScreenView.PlayerPanel.ShowWithParams(new Dictionary<string, object>() {
                {"item_convert_panel", "WellPanel"},
                {"startable_object", this }
            }) as WellPanel;
            // No fuel inventory is bound; WellPanel ignores that argument.
            _panel.SetInventories(null, SourceInventory, DestinationInventory);
            SourceInventory.ChangedAndNeedsRefresh = true;
            DestinationInventory.ChangedAndNeedsRefresh = true;
            _panel.Refresh();
            return true;
        }

        //IHitable
        public void Hit(ItemBase item, float damageCoeff) {
            // Subtracts the item's DamagePoints; at zero or below the well is removed through the
            // world objects creator.
            StrengthPoints -= item.DamagePoints;
            if(StrengthPoints <= 0) {
                SelfDestroy();
            }
        }

        public MaterialType GetMaterialType() {
            return MaterialType.Wood;
        }

        public float GetHp() {
            return StrengthPoints;
        }

        public bool NeedShowDamage() {
            return true;
        }

        public void SetMaxHp(float newHp) {
            StrengthPoints = newHp;
        }

        public float GetMaxHp() {
            return _maxHp;
        }

        //IInventoryThing
        public List<Inventory> GetInventoryList() {
            List<Inventory> result = new List<Inventory>();
            result.Add(SourceInventory);
            result.Add(DestinationInventory);
            return result;
        }

        public void SetInventoryList(List<Inventory> inventoryList) {
            // A null or empty list keeps the current inventories; otherwise index 0 is source and
            // 1 destination, matching GetInventoryList.
            if(inventoryList != null && inventoryList.Count > 0) {
                SourceInventory = inventoryList[0];
                DestinationInventory = inventoryList[1];
            }
        }

        //IMovable
        public bool Grab(PlayerViewController player) {
            // Saves the parent for Place, attaches the well to the carry point at zero offset, and
            // makes the body kinematic while carried.
            _oldParentTransform = transform.parent;
            transform.parent = player.WorldInteractionController.CarryObjectPoint.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            GetComponent<Rigidbody>().isKinematic = true;

            return true;
        }

        public bool Place() {
            transform.parent = _oldParentTransform;
            GetComponent<Rigidbody>().isKinematic = false;

            return true;
        }

        private void PlaceResult(ItemHolder itemHolder) {
            DestinationInventory.Add(itemHolder);
        }

        private void SelfDestroy() {
            _gameManager.LevelManager.WorldObjectsCreator.RemoveGroundPlacementObject(this);
        }

        //IProcessingItemThing
        public ItemProcessingSaveModel GetSaveModel() {
            // Save and restore are delegated to ItemProcessStatus; SetProcessingData needs Init to
            // have created it first.
            return _processStatus.GetSaveModel();
        }

        public void SetProcessingData(ItemProcessingSaveModel saveModel) {
            _processStatus.RestoreFromModel(saveModel);
        }
    }
}
