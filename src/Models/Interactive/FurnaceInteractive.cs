/*
 * Runs a furnace placed in the world: wood from a one-slot fuel inventory burns in 20-second
 * units, while resources in a two-slot source inventory whose conversion names the furnace are
 * converted one at a time. Each conversion takes 30 seconds, and its output is added to a two-slot
 * destination inventory. Init must run first; it builds the inventories and the ItemProcessStatus
 * that StartAction, Update, SkipIteration and the panel all read and write. Use opens a
 * FurnacePanel whose buttons call StartAction and StopAction, and the furnace refreshes that panel
 * whenever fuel or output changes. It can also be hit until removed and carried, and it hands out
 * its inventories in fuel, source, destination order.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.GameUi.GameInventory;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models.Interactive {
    public class FurnaceInteractive : MonoBehaviour, IInitializable, IBaseInteractive, IHitable, IInventoryThing, IMoveable, IStartable {

        public int GlobalId { get; set; }
        public GameObject MainGameObject { get; set; }
        /// <summary>
        /// Current health, set in the inspector or by SetMaxHp; Init copies it into _maxHp, and Hit
        /// lowers it.
        /// </summary>
        public float StrengthPoints;

        public ParticleSystem SmokeParticles;
        public GameObject LightGameObject;
        public AudioSource AudioSource;

        public Inventory FuelInventory;
        public Inventory SourceInventory;
        public Inventory DestinationInventory;

        /// <summary>
        /// Captured once in Init; SetMaxHp changes StrengthPoints but not this value, so GetMaxHp
        /// keeps returning the figure read at Init.
        /// </summary>
        private float _maxHp;

        private Transform _oldParentTransform;
        private GameManager _gameManager;
        private FurnacePanel _panel;

        /// <summary>
        /// Shared progress record: loaded fuel and resource, their elapsed times, whether the
        /// furnace runs, and the current skip price; the panel reads it through GetWorkStatus.
        /// </summary>
        private ItemProcessStatus _processStatus;

        private const int FUEL_INV_SLOTS_AMOUNT = 1;
        private const int SOURCE_INV_SLOTS_AMOUNT = 2;
        private const int DEST_INV_SLOTS_AMOUNT = 2;

        private bool _isInitialized;

        public void Init(GameManager gameManager) {
            _gameManager = gameManager;
            MainGameObject = gameObject;

            FuelInventory = new Inventory();
            SourceInventory = new Inventory();
            DestinationInventory = new Inventory();

            FuelInventory.Init(FUEL_INV_SLOTS_AMOUNT);
            SourceInventory.Init(SOURCE_INV_SLOTS_AMOUNT);
            DestinationInventory.Init(DEST_INV_SLOTS_AMOUNT);

            _maxHp = StrengthPoints;
            _processStatus = new ItemProcessStatus();
            // With 20 s per wood and 30 s per conversion, one item uses one and a half units of
            // wood when nothing is skipped.
            _processStatus.FullFuelBurnTime = 20;
            _processStatus.FullResourceConversionTime = 30;
            _processStatus.SkipPrice = 0;
            _processStatus.FullSkipPrice = 10;
            // Leaves particles, light and sound off and the furnace idle until StartAction.
            StopAction();

            _isInitialized = true;
        }

        /// <summary>
        /// Does nothing while already running. Starting needs fuel: a wood unit still loaded is
        /// reused with its elapsed burn time, otherwise one is taken from FuelInventory. Without
        /// fuel the furnace stays stopped; with fuel it is marked running even if no source item
        /// can be converted, so fuel still burns.
        /// </summary>
        public void StartAction() {
            if(_processStatus.OnProgress) return;
            GetSomeFuel();
            if(_processStatus.ItemFuel != null) {
                ActivateBurnEffect();
                ProcessSourceItem();
                _processStatus.OnProgress = true;
            }
        }

        /// <summary>
        /// Pays to finish the loaded item at once. SkipPrice is only above zero after Update has
        /// ticked with an item loaded; the player's money must cover it, the new balance and the
        /// negative change are written, and FinalizeItem delivers the output and loads the next
        /// item.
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
        /// Loads the next item only if none is loaded. It scans source slots in order and takes one
        /// unit from the first resource whose conversion names the furnace, emptying the slot when
        /// its amount reaches zero. If nothing matches, ItemProcessing stays null and the furnace
        /// keeps running on fuel alone.
        /// </summary>
        private void ProcessSourceItem() {
            if(_processStatus.ItemProcessing != null) {
                return;
            }

            for(int i = 0; i < SourceInventory.Slots.Count; i++) {
                ItemHolder ih = SourceInventory.Slots[i].PlacedItem;
                if(ih != null && ih.Amount > 0 && ih.Item is ItemResource) {
                    ItemResource resItem = ih.Item as ItemResource;
                    if(resItem.Conversion != null && resItem.Conversion.ConverterType == "furnace") {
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
        }

        public ItemProcessStatus GetWorkStatus() {
            return _processStatus;
        }

        /// <summary>
        /// Per-frame driver, skipped until Init has run and while stopped.
        /// </summary>
        private void Update() {
            if(!_isInitialized)
                return;

            if(_processStatus.OnProgress) {
                float delta = Time.deltaTime;
                _processStatus.CurrentFuelBurnTime += delta;

                if(_processStatus.ItemProcessing != null) {
                    _processStatus.CurrentResourceConversionTime += delta;
                    // Remaining share of FullSkipPrice, rounded up: at 12.5 of 30 seconds, 10 ×
                    // 17.5 / 30 = 5.83, so the price is 6; it reaches 0 at completion.
                    _processStatus.SkipPrice = Mathf.CeilToInt(_processStatus.FullSkipPrice * (_processStatus.FullResourceConversionTime - _processStatus.CurrentResourceConversionTime) / _processStatus.FullResourceConversionTime);
                    if(_processStatus.CurrentResourceConversionTime >= _processStatus.FullResourceConversionTime) {
                        FinalizeItem();
                    }
                }

                // When a wood unit burns out, the next one is pulled from FuelInventory; if none
                // is left the furnace stops and the panel is refreshed so it shows the stopped
                // state.
                if(_processStatus.CurrentFuelBurnTime >= _processStatus.FullFuelBurnTime) {
                    _processStatus.CurrentFuelBurnTime = 0;
                    _processStatus.ItemFuel = null;
                    GetSomeFuel();
                    if(_processStatus.ItemFuel == null) {
                        StopAction();
                        if(_panel != null)
                            _panel.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Adds every ConvertResult entry of the loaded resource to DestinationInventory as a new
        /// holder of that name and amount, clears the loaded item, then loads the next source item;
        /// reached from Update on completion and from SkipIteration.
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
        /// Halts progress and effects but keeps the loaded fuel and item, so a later StartAction
        /// resumes them.
        /// </summary>
        public void StopAction() {
            _processStatus.OnProgress = false;
            SmokeParticles.Stop();
            LightGameObject.SetActive(false);
            AudioSource.Stop();
        }

        /// <summary>
        /// Opens the furnace panel with the panel name and this object as parameters, then binds
        /// the three inventories and flags source and destination as changed before redrawing. The
        /// panel reference is kept so later progress refreshes it; the level's player is used and
        /// pvc is not read.
        /// </summary>
        public bool Use(PlayerViewController pvc = null) {
            PlayerViewController player = _gameManager.LevelManager.Player;
            _panel = player.PlayerUiController.GameScreenView.PlayerPanel.ShowWithParams(new Dictionary<string, object>() {
                {"item_convert_panel", "FurnacePanel"},
                {"startable_object", this }
            }) as FurnacePanel;
            _panel.SetInventories(FuelInventory, SourceInventory, DestinationInventory);
            SourceInventory.ChangedAndNeedsRefresh = true;
            DestinationInventory.ChangedAndNeedsRefresh = true;
            _panel.Refresh();
            return true;
        }

        //IHitable
        public void Hit(ItemBase item, float damageCoeff) {
            // Subtracts the item's DamagePoints; at zero or below the furnace is removed through
            // the world objects creator.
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
            result.Add(FuelInventory);
            result.Add(SourceInventory);
            result.Add(DestinationInventory);
            return result;
        }

        public void SetInventoryList(List<Inventory> inventoryList) {
            // A null or empty list keeps the current inventories; otherwise it must hold three, in
            // the order GetInventoryList returns them.
            if(inventoryList != null && inventoryList.Count > 0) {
                FuelInventory = inventoryList[0];
                SourceInventory = inventoryList[1];
                DestinationInventory = inventoryList[2];
            }
        }

        //IMovable
        public bool Grab(PlayerViewController player) {
            // Remembers the current parent so Place can restore it, then attaches the furnace to
            // the player's carry point with zero local offset and rotation; a kinematic Rigidbody
            // keeps physics from moving it while carried.
            _oldParentTransform = transform.parent;
            transform.parent = player.WorldInteractionController.CarryObjectPoint.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            GetComponent<Rigidbody>().isKinematic = true;

            return true;
        }

        public bool Place() {
            // Restores the parent saved by Grab and hands the body back to physics.
            transform.parent = _oldParentTransform;
            GetComponent<Rigidbody>().isKinematic = false;

            return true;
        }

        /// <summary>
        /// Loads one wood only when none is loaded; only a successful removal from FuelInventory
        /// restarts the burn timer at zero and starts the effects.
        /// </summary>
        private void GetSomeFuel() {
            if(_processStatus.ItemFuel != null)
                return;
            if(FuelInventory.RemoveAmountResourceByName("wood", 1)) {
                _processStatus.ItemFuel = FactoryManager.ItemBasePool.GetItem("wood");
                _processStatus.CurrentFuelBurnTime = 0;
                if(_panel != null)
                    _panel.Refresh();
                ActivateBurnEffect();
            }
        }

        private void ActivateBurnEffect() {
            SmokeParticles.Play();
            LightGameObject.SetActive(true);
            AudioSource.Play();
        }

        private void PlaceResult(ItemHolder itemHolder) {
            DestinationInventory.Add(itemHolder);
        }

        private void SelfDestroy() {
            _gameManager.LevelManager.WorldObjectsCreator.RemoveGroundPlacementObject(this);
        }
    }
}
