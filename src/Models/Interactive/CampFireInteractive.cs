/*
 * Runs a campfire that burns one wood unit from a one-slot fuel inventory every 20 seconds and,
 * while burning, cooks one food unit at a time from a two-slot source inventory into a two-slot
 * destination inventory over 120 seconds. Init must run first, because it builds the three
 * inventories and the shared ItemProcessStatus, and Update does nothing until it has run.
 * StartAction loads fuel and a source item. Update then advances both timers each frame,
 * FinalizeItem turns a finished item into its conversion results and pulls the next one, and
 * running out of wood calls StopAction. The UI reads the live timers directly, because
 * GetWorkStatus hands it the same status object.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.GameUi.GameInventory;
using UnityEngine;

namespace Assets.Scripts.Models.Interactive
{
    public class CampFireInteractive : MonoBehaviour, IInitializable, IBaseInteractive, IHitable, IInventoryThing, IMoveable, IStartable
    {
        /// <summary>
        /// Smoke, light and sound are switched together by ActivateBurnEffect and StopAction, which
        /// use them without null checks. Init calls StopAction, so each needs a value before Init
        /// runs.
        /// </summary>
        public ParticleSystem SmokeParticles;
        public GameObject LightGameObject;
        public AudioSource AudioSource;
        //Только 1 слот для топлива
        public Inventory FuelInventory;
        //Два слота для ресурсов которые будем преобразовывать
        public Inventory SourceInventory;
        //Два слота для результата
        public Inventory DestinationInventory;

        /// <summary>
        /// Current health. Init copies its starting value into _maxHp, Hit subtracts from it, and
        /// SetMaxHp overwrites it.
        /// </summary>
        public float StrengthPoints;
        private float _maxHp;
        /// <summary>
        /// Saved by Grab and restored by Place, so Place relies on an earlier Grab.
        /// </summary>
        private Transform _oldParentTransform;
        private GameManager _gameManager;
        /// <summary>
        /// Set only by Use, so it stays null until the player opens the panel; that is why every
        /// Refresh call checks it.
        /// </summary>
        private CampfirePanel _panel;

        /// <summary>
        /// Shared live state, returned by GetWorkStatus without copying, so the panel widgets see
        /// every change made here.
        /// </summary>
        private ItemProcessStatus _processStatus;
        private const int FUEL_INV_SLOTS_AMOUNT = 1;
        private const int SOURCE_INV_SLOTS_AMOUNT = 2;
        private const int DEST_INV_SLOTS_AMOUNT = 2;
        /// <summary>
        /// Seconds one wood unit burns and seconds one food unit takes to cook; Init copies both
        /// into the process status.
        /// </summary>
        const float FullFuelBurnTime = 20;
        const float FullResourceConversionTime = 120;

        private bool _isInitialized;

        public GameObject MainGameObject { get; set; }
        public int GlobalId { get; set; }

        /// <summary>
        /// Creates fresh inventories of 1, 2 and 2 slots, records the starting strength as the
        /// maximum, and sets the timers, a zero current skip price and a full skip price of 10. It
        /// then stops the effects and finally sets _isInitialized so Update starts ticking.
        /// </summary>
        public void Init(GameManager gameManager)
        {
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
            _processStatus.FullFuelBurnTime = FullFuelBurnTime;
            _processStatus.FullResourceConversionTime = FullResourceConversionTime;
            _processStatus.SkipPrice = 0;
            _processStatus.FullSkipPrice = 10;
            // StopAction writes to _processStatus, so it has to come after the status is created.
            StopAction();
            _isInitialized = true;
        }

        #region IStartable

        /// <summary>
        /// Ignored while already running. One wood unit is taken if no fuel is loaded. Effects,
        /// item pickup and the running flag start only if fuel is then present, so an empty fuel
        /// slot leaves the fire stopped.
        /// </summary>
        public void StartAction()
        {
            if (_processStatus.OnProgress)
                return;
            GetSomeFuel();
            if (_processStatus.ItemFuel != null)
            {
                ActivateBurnEffect();
                ProcessSourceItem();
                _processStatus.OnProgress = true;
            }
        }

        /// <summary>
        /// Finishes the current item at once for the SkipPrice that Update recomputes each frame.
        /// Nothing happens if no item is cooking, the price is zero or the player has too little
        /// money. Example: at 60 of 120 seconds the price is 5, so a balance of 12 becomes 7.
        /// </summary>
        public void SkipIteration()
        {
            if (_processStatus.ItemProcessing != null && _processStatus.SkipPrice > 0)
            {
                int gameMoney = _gameManager.GameMoney.GetMoneyAmount();
                if (gameMoney >= _processStatus.SkipPrice)
                {
                    // Passes both the new balance and the signed change.
                    _gameManager.GameMoney.WriteMoney(gameMoney - _processStatus.SkipPrice, -_processStatus.SkipPrice);
                    FinalizeItem();
                }
            }
        }
        //обработать исходный ресурс если это возможно, нужно выполнить условия: 1 Ресурс должен быть конвертируем
        //1.1 ресурс должен быть совместим с тем какие "печки" мы используем
        //2. у нас не должно быть ресурса который мы преобразовываем (т.к. только 1 ед. ресурса может обрабатываться одновременно)
        private void ProcessSourceItem()
        {
            // Only one unit may cook at a time, so an item already in work blocks picking another.
            if (_processStatus.ItemProcessing != null)
                return;

            // Scans slots in order and takes one unit from the first stack that is food with a
            // "campfire" conversion, resetting the cook timer. A stack that drops to zero is
            // removed from its slot.
            int inventorySlotsNumber = SourceInventory.Slots.Count;
            for (int i = 0; i < inventorySlotsNumber; i++)
            {
                ItemHolder ih = SourceInventory.Slots[i].PlacedItem;
                if (ih != null)
                {
                    if (ih.Amount > 0 && ih.Item is ItemFood)
                    {
                        ItemFood itemFoodSource = ih.Item as ItemFood;
                        if (itemFoodSource.Conversion != null && itemFoodSource.Conversion.ConverterType == "campfire")
                        {
                            _processStatus.ItemProcessing = itemFoodSource;
                            _processStatus.CurrentResourceConversionTime = 0;
                            ih.Amount -= 1;
                            if (ih.Amount == 0)
                                SourceInventory.Slots[i].PlacedItem = null;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live object, so callers keep seeing later updates.
        /// </summary>
        public ItemProcessStatus GetWorkStatus()
        {
            return _processStatus;
        }

        #endregion IStartable

        private void Update()
        {
            if (!_isInitialized)
            {
                return;
            }
            // Timers advance only while running. A stopped fire keeps its cooking item and both
            // timers until StartAction resumes it.
            if (_processStatus.OnProgress)
            {
                float deltaTime = Time.deltaTime;
                _processStatus.CurrentFuelBurnTime += deltaTime;
                if (_processStatus.ItemProcessing != null)
                {
                    // have some item to convert?
                    _processStatus.CurrentResourceConversionTime += deltaTime;
                    // The skip price scales with the remaining cook time and rounds up. With 10
                    // and 120 seconds: at 1 second it is ceil(9.92) = 10, at 60 seconds 5, and at
                    // 119 seconds ceil(0.08) = 1.
                    _processStatus.SkipPrice = Mathf.CeilToInt(_processStatus.FullSkipPrice *((_processStatus.FullResourceConversionTime - _processStatus.CurrentResourceConversionTime) / _processStatus.FullResourceConversionTime));
                    // FinalizeItem also pulls the next source item, so cooking continues on the
                    // same fuel.
                    if (_processStatus.CurrentResourceConversionTime >= _processStatus.FullResourceConversionTime)
                    {
                        FinalizeItem();
                    }
                }
                // After 20 seconds the spent fuel is cleared first, because GetSomeFuel returns
                // early while fuel is loaded. If no wood is left, the fire stops and the open
                // panel is refreshed.
                if (_processStatus.CurrentFuelBurnTime >= _processStatus.FullFuelBurnTime)
                {
                    _processStatus.CurrentFuelBurnTime = 0;
                    _processStatus.ItemFuel = null;
                    GetSomeFuel();
                    if (_processStatus.ItemFuel == null)
                    {
                        StopAction();
                        //end of fuel, refresh panel
                        if (_panel != null)
                            _panel.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Adds each result named in the cooking item's conversion, with its amount, to the
        /// destination inventory. It then clears the cook slot and tries the next source item. The
        /// cast relies on ItemProcessing being food, and ProcessSourceItem only sets food there.
        /// </summary>
        private void FinalizeItem()
        {
            //разбиваем результат на ресурсы, одна еда (1 слот) - перебирая - складываем результат по очереди кладя в слоты.
            foreach (KeyValuePair<string, int> keyValuePair in ((ItemFood)_processStatus.ItemProcessing).Conversion.ConvertResult)
                PlaceResult(FactoryManager.ItemHolderFactory.GetItem(keyValuePair.Key, keyValuePair.Value));

            // Must be cleared before ProcessSourceItem, which returns early while an item is set.
            _processStatus.ItemProcessing = null;
            _processStatus.CurrentResourceConversionTime = 0;
            ProcessSourceItem();

            if (_panel != null)
                _panel.Refresh();
        }

        #region Actions

        /// <summary>
        /// Marks the process idle and turns off smoke, light and sound. Loaded fuel, any cooking
        /// item and both timers are kept.
        /// </summary>
        public void StopAction()
        {
            _processStatus.OnProgress = false;
            SmokeParticles.Stop();
            LightGameObject.SetActive(false);
            AudioSource.Stop();
        }

        #endregion Actions

        #region IBaseInteractive

        /// <summary>
        /// Opens the player panel in campfire mode with this object as the startable, and keeps the
        /// returned panel for later refreshes. It then binds the three inventories, flags source
        /// and destination for refresh and redraws. The player comes from the level manager.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            PlayerViewController player = _gameManager.LevelManager.Player;
           _panel = player.PlayerUiController.GameScreenView.PlayerPanel.ShowWithParams(new Dictionary<string, object>
            {
                {"item_convert_panel", "CampfirePanel"},
                {"startable_object", this}
            }) as CampfirePanel;
            _panel.SetInventories(FuelInventory, SourceInventory, DestinationInventory);
            SourceInventory.ChangedAndNeedsRefresh = true;
            DestinationInventory.ChangedAndNeedsRefresh = true;
            _panel.Refresh();
            return true;
        }

        #endregion IBaseInteractive

        #region IHitable

        /// <summary>
        /// Subtracts the item's damage points; at zero or below, the world object creator is asked
        /// to remove the campfire.
        /// </summary>
        public void Hit(ItemBase item, float damageCoeff)
        {
            StrengthPoints -= item.DamagePoints;
            if (StrengthPoints <= 0) SelfDestroy();
        }

        public MaterialType GetMaterialType()
        {
            return MaterialType.Wood;
        }

        public float GetHp()
        {
            return StrengthPoints;
        }

        public bool NeedShowDamage()
        {
            return true;
        }

        /// <summary>
        /// Changes only the current strength; GetMaxHp still returns the value recorded in Init.
        /// </summary>
        public void SetMaxHp(float newHp)
        {
            StrengthPoints = newHp;
        }

        public float GetMaxHp()
        {
            return _maxHp;
        }

        #endregion IHitable

        #region IInventoryThing

        /// <summary>
        /// Order is fuel, source, destination, the same order SetInventoryList reads back.
        /// </summary>
        public List<Inventory> GetInventoryList()
        {
            List<Inventory> result = new List<Inventory>();
            result.Add(FuelInventory);
            result.Add(SourceInventory);
            result.Add(DestinationInventory);
            return result;
        }

        /// <summary>
        /// Expects GetInventoryList's three-entry order; a null or empty list keeps the current
        /// inventories.
        /// </summary>
        public void SetInventoryList(List<Inventory> inventoryList)
        {
            if (inventoryList != null && inventoryList.Count > 0)
            {
                FuelInventory = inventoryList[0];
                SourceInventory = inventoryList[1];
                DestinationInventory = inventoryList[2];
            }
        }

        #endregion IInventoryThing

        #region IMoveable

        /// <summary>
        /// Reparents onto the player's carry point at zero local offset and rotation. The rigidbody
        /// is made kinematic so physics does not move it while carried.
        /// </summary>
        public bool Grab(PlayerViewController player)
        {
            _oldParentTransform = transform.parent;
            transform.parent = player.WorldInteractionController.CarryObjectPoint.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            GetComponent<Rigidbody>().isKinematic = true;
            return true;
        }

        /// <summary>
        /// Restores the parent saved by Grab and hands the body back to physics.
        /// </summary>
        public bool Place()
        {
            transform.parent = _oldParentTransform;
            GetComponent<Rigidbody>().isKinematic = false;
            return true;
        }

        #endregion IMoveable

        /// <summary>
        /// Runs only when no fuel is loaded. If the fuel inventory has no wood, nothing changes and
        /// ItemFuel stays null, which callers test. On success it resets the burn timer, refreshes
        /// any open panel, starts the effects and unlocks the achievement.
        /// </summary>
        private void GetSomeFuel()
        {
            if (_processStatus.ItemFuel != null)
                return;
            bool isRemovalSuccessful = FuelInventory.RemoveAmountResourceByName("wood", 1);

            if (isRemovalSuccessful)
            {
                _processStatus.ItemFuel = FactoryManager.ItemBasePool.GetItem("wood");
                _processStatus.CurrentFuelBurnTime = 0;
                if (_panel != null)
                    _panel.Refresh();
                ActivateBurnEffect();
                //Achievements [Firemage]
                _gameManager.DataManager.SocialManager.AchievementsController.Unlock(AchievementType.Firemage);
            }
        }

        private void ActivateBurnEffect()
        {
            SmokeParticles.Play();
            LightGameObject.SetActive(true);
            AudioSource.Play();
        }

        private void PlaceResult(ItemHolder itemHolder)
        {
            DestinationInventory.Add(itemHolder);
        }

        private void SelfDestroy()
        {
            _gameManager.LevelManager.WorldObjectsCreator.RemoveGroundPlacementObject(this);
        }
    }
}
