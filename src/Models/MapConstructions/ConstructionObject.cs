/*
 * Represents a placed building piece that other pieces and custom fittings attach to through
 * placer objects beneath it; it tracks hit points and turns itself into a save model. Init must
 * run first: it gathers the active placer components under it and maps each to null, meaning free.
 * Placing fills a slot, records the parent and slot index, and hides or disables the placer. When
 * hit points drop below zero, the object notifies its parent, destroys its fittings, is erased by
 * the manager, spawns its recipe ingredients and destroys its GameObject.
 * CustomConstructionObjectSaveModel carries a fitting's fields to and from JSON.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Interactive.Electricity;
using Assets.Scripts.Models.Interactive.Electricity.ControlUnit;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Models.MapConstructions
{
    public class ConstructionObject : MonoBehaviour, IHitable
    {
        private List<ConstructionPartPlacer> _partPlacers;
        private List<ConstructionCustomPartPlacer> _customPartsPlacers;
        /// <summary>
        /// Keys are exactly the placers found in Init. Place indexes this map directly, so a placer
        /// from elsewhere throws KeyNotFoundException.
        /// </summary>
        private Dictionary<ConstructionPartPlacer, ConstructionObject> _placedObjects;
        private Controllers.ConstructionManager _manager;
        private ItemConstruction _item;
        private string _id;
        private float _maxHp;
        private float _hp;
        
        public ConstructionObject Parent { get; set; }
        /// <summary>
        /// IdInParent is the placer's index in the parent's list from Init. It is saved as
        /// ParentPlacerId and used by Place with an int to find the same placer again.
        /// </summary>
        private int IdInParent { get; set; }
        public Dictionary<ConstructionCustomPartPlacer, ConstructionCustomObject> CustomPlacedObjects { get; private set; }
        
        public void Init(Controllers.ConstructionManager manager, ItemConstruction item, string id = "")
        {
            _manager = manager;
            _item = item;
            _placedObjects = new Dictionary<ConstructionPartPlacer, ConstructionObject>();
            _partPlacers = new List<ConstructionPartPlacer>(GetComponentsInChildren<ConstructionPartPlacer>());
            foreach (var placer in _partPlacers)
                _placedObjects[placer] = null;
            CustomPlacedObjects = new Dictionary<ConstructionCustomPartPlacer, ConstructionCustomObject>();
            _customPartsPlacers = new List<ConstructionCustomPartPlacer>(GetComponentsInChildren<ConstructionCustomPartPlacer>());
            foreach (var placer in _customPartsPlacers)
                CustomPlacedObjects[placer] = null;
            // A null or empty id gets a generated one. A saved id is kept, so children that store
            // it as ParentId can find this object again.
            _id = string.IsNullOrEmpty(id) ? GenerateId() : id;
            // Hit points start at the item's MaxConditionPoints. A saved value is applied later
            // through SetMaxHp, which writes _hp, not _maxHp.
            _maxHp = _item.MaxConditionPoints;
            _hp = _maxHp;
        }

        public string GetCommonId()
        {
            return _id;
        }

        public virtual void Place(ConstructionObject placingObject, ConstructionPartPlacer placer)
        {
            // If the placer already holds an object, the call does nothing and the first object
            // stays.
            if (_placedObjects[placer] == null)
            {
                _placedObjects[placer] = placingObject;
                placingObject.Parent = this;
                placingObject.IdInParent = _partPlacers.IndexOf(placer);
                placer.gameObject.SetActive(false);
            }
        }
        
        public virtual void Place(ConstructionObject placingObject, int partPlacerId)
        {
            // partPlacerId must be a valid index into _partPlacers; otherwise the list indexer
            // throws.
            var placer = _partPlacers[partPlacerId];
            Place(placingObject, placer);
        }
        
        public virtual void PlaceCustomObject(ItemConstructionCustom customItem, ConstructionCustomPartPlacer placer)
        {
            if (CustomPlacedObjects[placer] == null)
            {
                var constructionGo = Controllers.GameResourcesManager.InstantiateFromReferenceLocal(customItem.Prefab, placer.gameObject,
                    Vector3.zero, Vector3.one, Quaternion.identity);
                // The collider stays off while the slot is taken, and EnableConstructionMode turns
                // it back on only for empty slots.
                placer.Collider.enabled = false;
                var baseConstructionScript = constructionGo.GetComponent<ConstructionCustomObject>();
                baseConstructionScript.Parent = this;
                baseConstructionScript.IdInParent = _customPartsPlacers.IndexOf(placer);
                // A new fitting gets an empty id, so its Init generates one.
                baseConstructionScript.Init(_manager, customItem, string.Empty);
                CustomPlacedObjects[placer] = baseConstructionScript;
                // Only newly placed fittings get electrical setup here; fittings restored by
                // PlaceCustomObjects skip this call.
                InitElectricPart(customItem, constructionGo);
            }
        }

        private void InitElectricPart(ItemConstructionCustom customItem, GameObject constructionGo)
        {
            // The component is chosen by a substring of the prefab path, checked in the order
            // control_unit, lamp, fuel_tank, switch, generator; the first match wins. A prefab
            // containing both "lamp" and "switch" is set up as a lamp, and one matching none gets
            // no extra setup.
            if (customItem.Prefab.Contains("control_unit"))
            {
                var electricControlUnit = constructionGo.GetComponent<ElectricalControlUnitInteractive>();
                electricControlUnit.Init(_manager.GameManager);
            }
            else if (customItem.Prefab.Contains("lamp"))
            {
                var electricConsumer = constructionGo.GetComponent<ElectricConsumer>();
                electricConsumer.Init(_manager.GameManager, customItem);
            }
            else if (customItem.Prefab.Contains("fuel_tank"))
            {
                var fuelTank = constructionGo.GetComponent<FuelTankInteractive>();
                fuelTank.Init(_manager.GameManager, customItem);
            }
            else if (customItem.Prefab.Contains("switch"))
            {
                var electricSwitch = constructionGo.GetComponent<ElectricSwitchInteractive>();
                electricSwitch.Init(_manager.GameManager);
            }
            else if (customItem.Prefab.Contains("generator"))
            {
                var generator = constructionGo.GetComponent<GasGeneratorInteractive>();
                generator.Init(_manager.GameManager, customItem);
            }
        }

        public virtual void PlaceCustomObjects(List<CustomConstructionObjectSaveModel> customObjects)
        {
            foreach (var customObject in customObjects)
            {
                // ParentPlacerId indexes _customPartsPlacers, and BaseItemName must resolve to an
                // ItemConstructionCustom in the pool. Unlike PlaceCustomObject, this method does
                // not check that the slot is free.
                var customPlacer = _customPartsPlacers[customObject.ParentPlacerId];
                var customItem = FactoryManager.ItemBasePool.GetItem(customObject.BaseItemName) as ItemConstructionCustom;
                var constructionGo = Controllers.GameResourcesManager.InstantiateFromReferenceLocal(customItem.Prefab, customPlacer.gameObject,
                    Vector3.zero, Vector3.one, Quaternion.identity);
                customPlacer.Collider.enabled = false;
                var script = constructionGo.GetComponent<ConstructionCustomObject>();
                script.Parent = this;
                script.IdInParent = customObject.ParentPlacerId;
                script.Init(_manager, customItem, customObject.Id);
                // Restores the saved value as current hit points; a model loaded without an Hp
                // field gives 0.
                script.SetMaxHp(customObject.Hp);
                CustomPlacedObjects[customPlacer] = script;
            }
        }

        private string GenerateId()
        {
            // Concatenates tick count and a random number from 0 to 999 as text, without padding:
            // ticks 12345 and 42 give "1234542".
            return DateTime.UtcNow.Ticks + UnityEngine.Random.Range(0, 1000).ToString();
        }

        public void ChildWasDestroyed(ConstructionObject child)
        {
            // The map is keyed by placer, so every entry is scanned, and each placer holding this
            // child is shown again.
            if (_placedObjects.ContainsValue(child))
                foreach (var item in _placedObjects)
                if (item.Value == child)
                    item.Key.gameObject.SetActive(true);
        }
        
        public void CustomChildWasDestroyed(ConstructionCustomObject child)
        {
            if (CustomPlacedObjects.ContainsValue(child))
                foreach (var item in CustomPlacedObjects)
                    if (item.Value == child)
                        item.Key.gameObject.SetActive(true);
        }

        public ConstructionObjectSaveModel GetSerializedObject()
        {
            var pos = transform;
            var result = new ConstructionObjectSaveModel();
            result.Position = pos.position;
            result.Rotation = pos.eulerAngles;
            result.Id = _id;
            // Only the first of the item's names is stored as its base item name.
            result.BaseItemName = _item.Names[0];
            result.ParentId = Parent != null ? Parent.GetCommonId() : string.Empty;
            // A root object saves an empty ParentId and placer index 0.
            result.ParentPlacerId = Parent != null ? IdInParent : 0;
            result.Hp = GetHp();
            result.CustomObjects = new List<CustomConstructionObjectSaveModel>();
            // Only occupied custom slots are saved.
            foreach (var customPlacer in CustomPlacedObjects)
                if (customPlacer.Value != null)
                    result.CustomObjects.Add(customPlacer.Value.GetSerializedObject());

            return result;
        }

        public void EnableConstructionMode(bool enable)
        {
            // In construction mode, free part placers are shown and free custom placers' colliders
            // are on. Leaving the mode hides or disables all of them.
            foreach (var placer in _placedObjects)
                placer.Key.gameObject.SetActive(placer.Value == null && enable);
            foreach (var customPlacer in CustomPlacedObjects)
                customPlacer.Key.Collider.enabled = customPlacer.Value == null && enable;
        }
        
        private void DestroyConstructionObject()
        {
            // The steps run in this order: the parent is notified, the fittings are destroyed, the
            // manager erases this object, ingredients are spawned, then the GameObject is
            // destroyed.
            if (Parent != null)
                Parent.ChildWasDestroyed(this);
            DestroyCustomObjects();
            _manager.EraseObject(this);
            SpawnCraftIngredients();
            Destroy(gameObject);
        }

        private void SpawnCraftIngredients()
        {
            _manager.GameManager.LevelManager.Player.CreateWorldObjectFromRecipe(_item);
        }
        
        private void DestroyCustomObjects()
        {
            foreach (var obj in CustomPlacedObjects.Values)
                if (obj != null)
                    obj.DestroyCustomObject();
        }

        public void Hit(ItemBase item, float damage)
        {
            // Each hit subtracts the item's DamagePoints; a value of exactly 0 survives. Example:
            // hp 10 with DamagePoints 4 gives 6, then 2, then -2, which destroys the object. An
            // item whose names include "crowbar" sets hp to -1, so one hit destroys.
            _hp -= item.DamagePoints;
            if (item.Names.Contains("crowbar"))
            {
                _hp = -1;
            }
            if (_hp < 0)
                DestroyConstructionObject();
        }

        public MaterialType GetMaterialType()
        {
            // Returns Wood when the first name contains "wood"; every other name gives Stone.
            if (_item.Names[0].Contains("wood"))
                return MaterialType.Wood;
            return MaterialType.Stone;
        }

        public void SetMaxHp(float hp)
        {
            _hp = hp;
        }

        public float GetHp()
        {
            return _hp;
        }

        public float GetMaxHp()
        {
            return _maxHp;
        }

        public bool NeedShowDamage()
        {
            return true;
        }
    }

    public class CustomConstructionObjectSaveModel
    {
        public string Id;
        public string BaseItemName;
        public string ParentId;
        public int ParentPlacerId;
        public float Hp;

        public CustomConstructionObjectSaveModel(JSONObject jsonObject)
        {
            BaseItemName = jsonObject.GetField("BaseItemName").str;
            Id = jsonObject.GetField("Id").str;
            ParentId = jsonObject.GetField("ParentId").str;
            ParentPlacerId = (int) jsonObject.GetField("ParentPlacerId").n;
            // Hp is optional and defaults to 0, while the other fields are read without a presence
            // check.
            Hp = !jsonObject.HasField("Hp") ? 0 : jsonObject["Hp"].n;
        }

        public CustomConstructionObjectSaveModel()
        {
        }

        public JSONObject GetSerializedJson()
        {
            var result = new JSONObject();
            result.AddField("BaseItemName", BaseItemName);
            result.AddField("Id", Id);
            result.AddField("ParentId", ParentId);
            result.AddField("ParentPlacerId", ParentPlacerId);
            result.AddField("Hp", Hp);
            return result;
        }
    }

    public class ConstructionPartPlacer : MonoBehaviour
    {
        public List<ConstructionObjectType> ConnectableObjects;
        public ConstructionObject MainObject;
    }

    public class ConstructionCustomPartPlacer : MonoBehaviour
    {
        public List<ConstructionCustomType> ConnectableCustomObjects;
        public BoxCollider Collider { get; set; }
        public ConstructionObject MainObject;

        private void Awake()
        {
           // The placer needs a BoxCollider on its own object: PlaceCustomObject and
           // EnableConstructionMode use this property.
           Collider = GetComponent<BoxCollider>();
        }
    }
}
