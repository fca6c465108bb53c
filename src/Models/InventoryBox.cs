/*
 * A world container holding one Inventory that can be opened, hit, destroyed and carried. Init,
 * called directly or from Start when SelfInit is set, stores the GameManager and builds the
 * inventory from InitialItems, and Use and SelfDestroy both rely on that GameManager. Opening
 * shows the player's panel bound to this inventory. Hits wear down StrengthPoints until the box
 * spills its items into the world and removes itself. Grab and Place move it onto the player's
 * carry point and back, and SetInventoryList can swap in a saved inventory.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.UI.GameUi.GameInventory;
using UnityEngine;

namespace Assets.Scripts.Models
{
    public class InventoryBox : MonoBehaviour, IHitable, IInventoryThing,
        IMoveable, IBaseInteractive
    {
        #region Fields

        /// <summary>
        /// Set on the first Use, so the luck reward is granted only once.
        /// </summary>
        public bool IsFounded;
        public float OpeningLuckPointsReward = 0f;
        public string Name;
        public int MaxSlots;
        public Dictionary<string, int> InitialItems;
        public bool SelfInit;
        /// <summary>
        /// Current durability; Hit subtracts weapon damage from it and GetHp reports it.
        /// </summary>
        public float StrengthPoints;
        public bool Undestroyable;
        public bool Unmoveable;

        private Transform _oldParentTransform;
        
        protected GameManager _gameManager;

        private float _maxHp;
        protected Inventory _inventory;
        private bool _initialized;
        
        #endregion

        #region Initialize and Update

        private void Awake()
        {
            MainGameObject = gameObject;
            // Max HP is the strength the box is built with, before a restore calls SetMaxHp.
            _maxHp = StrengthPoints;
        }
        private void Start()
        {
            // Boxes placed directly in a scene can initialize themselves; all others wait for an
            // external Init.
            if (SelfInit)
            {
                FindGameManager();
                Init(_gameManager);
            }
        }
 #endregion

        #region IUsable implementation

    public bool OneTimeUse { get; set; }
    public GameObject MainGameObject { get; set; }

    public bool Use(PlayerViewController pvc = null)
        {
            var player = _gameManager.LevelManager.Player;
            // The first opening grants OpeningLuckPointsReward luck points, when that value is
            // positive, and marks the box as found.
            if (!IsFounded)
            {
                if (OpeningLuckPointsReward > 0)
                    player.PlayerStatsController.Skills.UpgradableStats["Luck"].AddPoints(OpeningLuckPointsReward);
                IsFounded = true;
            }
            var panel = player.PlayerUiController.GameScreenView.PlayerPanel;
            // The panel receives this box's inventory under the "inventory_box_panel" key, and the
            // refresh flag makes it redraw the current contents.
            panel.ShowWithParams(new Dictionary<string, object>
            {
                { "inventory_box_panel", _inventory }
            });
            _inventory.ChangedAndNeedsRefresh = true;
            return true;
        }
        public bool IsUsing()
        {
            return false;
        }

        #endregion

        #region Methods

        private void FindGameManager()
        {
            _gameManager = FindObjectOfType<GameManager>();
        }

        public virtual void Init(GameManager gameManager)
        {
            // Repeated Init calls are ignored, so a self-initialized box keeps its first
            // GameManager and inventory.
            if (_initialized)
                return;
            _gameManager = gameManager;
            if (string.IsNullOrEmpty(Name))
                Name = "Box";
            SpawnInventory();
            _initialized = true;
        }

        public int GlobalId { get; set; }

        public void SpawnInventory(bool forced = false)
        {
            // An existing inventory, such as one restored through SetInventoryList, is kept unless
            // forced; forcing discards it and rebuilds from InitialItems, passing each entry's key
            // and count to the item factory.
            if (_inventory == null || forced)
            {
                _inventory = new Inventory();
                _inventory.Init(MaxSlots);
                if (InitialItems != null)
                {
                    foreach (var item in InitialItems)
                        _inventory.Add(FactoryManager.ItemHolderFactory.GetItem(item.Key, item.Value));
                }
            }
        }

        public Inventory GetInventory()
        {
            return _inventory;
        }

        public void Hit(ItemBase item, float damageCoeff)
        {
            if (Undestroyable)
                return;
            // Only the item's DamagePoints are subtracted, and the box is destroyed at zero or
            // below.
            StrengthPoints -= item.DamagePoints;
            if (StrengthPoints <= 0)
                SelfDestroy();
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

        public void SetMaxHp(float newHp) => StrengthPoints = newHp;

        public float GetMaxHp()
        {
            return _maxHp;
        }

        private void SelfDestroy()
        {
            if (Undestroyable)
                return;
            // The GameManager is looked up here when Init never ran.
            if (_gameManager == null)
                FindGameManager();
            var position = gameObject.transform.position;
            // Every slot holding an item is dropped as a world item at the box's position before
            // the box itself is removed.
            foreach (var slot in _inventory.Slots)
                if (slot.PlacedItem != null && slot.PlacedItem.Item != null)
                    _gameManager.LevelManager.WorldObjectsCreator.CreateWorldItem(slot.PlacedItem, position,
                        Vector3.zero, -1);
            _gameManager.LevelManager.WorldObjectsCreator.RemoveGroundPlacementObject(this);

        }

    #endregion

	        #region IInventoryThing impletentation
    
	    public List<Inventory> GetInventoryList()
	    {
	        var list = new List<Inventory>();
	        list.Add(_inventory);
            return list;
	    }

	    /// <summary>
	    /// Only the first inventory is used; a null or empty list leaves the current one unchanged.
	    /// </summary>
	    public void SetInventoryList(List<Inventory> inventoryList)
	    {
	        if (inventoryList != null && inventoryList.Count > 0)
	            _inventory = inventoryList[0];
	    }
    
	    #endregion
#region IMoveable implementation

    public bool Grab(PlayerViewController player)
        {
            if (Unmoveable)
                return false;
            // The previous parent is kept so Place can restore it, and a kinematic rigidbody stops
            // physics from pulling the carried box off the carry point.
            _oldParentTransform = transform.parent;
            transform.parent = player.WorldInteractionController.CarryObjectPoint.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            GetComponent<Rigidbody>().isKinematic = true;
            return true;
        }

        public bool Place()
        {
            // An unmoveable box was never grabbed, so placing it succeeds without any change.
            if (Unmoveable)
                return true;
            transform.parent = _oldParentTransform;
            GetComponent<Rigidbody>().isKinematic = false;
            return true;
        }
#endregion
    }
}
