/*
 * Pools resource producer objects by producer type and world item objects by item name, and lends
 * them to placers. Enabling a placer pairs it with a pooled or newly instantiated object moved to
 * its position, and disabling returns that object to its pool. Each placer holds at most one
 * object, tracked in a dictionary. Initialize must run first, since new objects are parented under
 * the root objects it creates.
 */
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
using UnityEngine;
using System.Collections.Generic;
namespace Assets.Scripts.Controllers.World.Spawn
{
    public class SpawnPoolController : MonoBehaviour
  {
    private GameManager _gameManager;

    /// <summary>
    /// Maps each placer to the producer it holds; a placer with no entry holds none.
    /// </summary>
    private Dictionary<ResourceProducerWorldPlacer, BaseWorldObject> _producerPlacers = new Dictionary<ResourceProducerWorldPlacer, BaseWorldObject>();
    /// <summary>
    /// Free producers for each type, ready for reuse.
    /// </summary>
    private Dictionary<ResourceProducerType, List<BaseWorldObject>> _freeResourceProducers = new Dictionary<ResourceProducerType, List<BaseWorldObject>>();
    
    /// <summary>
    /// Maps each placer to the item it holds; collected placers have no entry.
    /// </summary>
    private Dictionary<WorldItemSpawnPlacer, WorldItem> _worldItemPlacers = new Dictionary<WorldItemSpawnPlacer, WorldItem>();
    /// <summary>
    /// Free items for each item name; an item is only reused for the same name.
    /// </summary>
    private Dictionary<string, List<WorldItem>> _freeItems = new Dictionary<string, List<WorldItem>>();

    #region ROOTS MANAGEMENT

    private GameObject _poolObjectsRoot;
    private GameObject _resourceProducersRoot;
    private GameObject _worldItemsRoot;
    private GameObject _animalsRoot;

    #endregion

    public void Initialize(GameManager gameManager)
    {
      _gameManager = gameManager;
      // The three child roots hang under PoolObjectsRoot, which groups pooled objects in the
      // hierarchy.
      _poolObjectsRoot = CreateRootObject("PoolObjectsRoot", null);
      _resourceProducersRoot = CreateRootObject("ResourceProducersRoot", _poolObjectsRoot.transform);
      _worldItemsRoot = CreateRootObject("WorldItemsRoot", _poolObjectsRoot.transform);
      _animalsRoot = CreateRootObject("AnimalsRoot", _poolObjectsRoot.transform);
    }
    private GameObject CreateRootObject(string objName, Transform rootTransform)
    {
      GameObject rootObject = new GameObject(objName);
      rootObject.transform.position = Vector3.zero;
      rootObject.transform.rotation = Quaternion.identity;
      if (rootTransform != null)
        rootObject.transform.parent = rootTransform;
      return rootObject;
    }

    public void EnableProducerPlacerAndAddResourceProducerToIt(ResourceProducerWorldPlacer producerPlacer)
    {
      // A placer that already holds a producer is left as it is, so repeated enabling does not
      // take a second object.
      if (!_producerPlacers.ContainsKey(producerPlacer))
      {
        _producerPlacers[producerPlacer] = GetFreeResourceProducerFromPool(producerPlacer.ProducerType);
        _producerPlacers[producerPlacer].transform.position = producerPlacer.Position;
      }
    }
    public void RemoveResourceProducerFromPlacerAndAddToPool(ResourceProducerWorldPlacer producerPlacer)
    {
      if (_producerPlacers.ContainsKey(producerPlacer))
      {
        // Must run before Remove, because it reads the producer from the placer's entry.
        AddFreeResProducerToPool(producerPlacer);
        _producerPlacers.Remove(producerPlacer);
      }
    }
    private void AddFreeResProducerToPool(ResourceProducerWorldPlacer producerPlacer)
    {
      if (_producerPlacers[producerPlacer] != null)
      {
        if (!_freeResourceProducers.ContainsKey(producerPlacer.ProducerType))
          _freeResourceProducers[producerPlacer.ProducerType] = new List<BaseWorldObject>();
        _freeResourceProducers[producerPlacer.ProducerType].Add(_producerPlacers[producerPlacer]);
        // Pooled producers are parked at the origin but stay active, unlike pooled items.
        _producerPlacers[producerPlacer].transform.position = Vector3.zero;
      }
    }
    private BaseWorldObject GetFreeResourceProducerFromPool(ResourceProducerType producerType)
    {
      if (_freeResourceProducers.ContainsKey(producerType))
      {
        if (_freeResourceProducers[producerType].Count > 0)
        {
          // Takes from the front of the list; when none of this type is free, a new one is
          // created.
          var obj = _freeResourceProducers[producerType][0];
          _freeResourceProducers[producerType].RemoveAt(0);
          return obj;
        }
      }
      ProducerTemplate producerTemplate = FactoryManager.ResourceProducerTemplatesPool.GetTemplate(producerType);
      GameObject newObject = GameResourcesManager.InstantiateFromReference(producerTemplate.DefaultPrefab, null, false);
      BaseWorldObject bWorldObj = newObject.GetComponent<BaseWorldObject>();
      // New producers get Init through IInitializable before use.
      bWorldObj.GetComponent<IInitializable>().Init(_gameManager);
      bWorldObj.transform.parent = _resourceProducersRoot.transform;
      return bWorldObj;
    }

    public void EnableWorldItemPlacerAndPlaceItemInIt(WorldItemSpawnPlacer itemPlacer)
    {
      // Collected placers get no item, so a picked-up item does not come back when its cluster is
      // enabled again.
      if (!itemPlacer.IsCollected)
      {
        if(!_worldItemPlacers.ContainsKey(itemPlacer))
        {
          _worldItemPlacers[itemPlacer] = GetFreeWorldItemFromPool(itemPlacer.ItemName);
          _worldItemPlacers[itemPlacer].transform.position = itemPlacer.Position;
        }
      }
    }
    public void DisableWorldItemPlacerAndAddItemToPool(WorldItemSpawnPlacer itemPlacer)
    {
      if (_worldItemPlacers.ContainsKey(itemPlacer))
      {
        // The item goes back to the pool only if it was not collected; the entry is dropped either
        // way.
        if(!itemPlacer.IsCollected)
          AddFreeWorldItemFromPlacerToPool(itemPlacer);
        _worldItemPlacers.Remove(itemPlacer);
      }
    }
    /// <summary>
    /// Linear search by value. The placer entry is removed with the item, so the pooled item is no
    /// longer tied to the collected placer. Returns false for an item no placer holds.
    /// </summary>
    public bool RemoveWorldItemFromPlacer(WorldItem wItem)
    {
      if (_worldItemPlacers.ContainsValue(wItem))
      {
        foreach (var pair in _worldItemPlacers)
          if (pair.Value == wItem)
          {
            // Pooled before the entry is removed, because AddFreeWorldItemFromPlacerToPool reads
            // the item from that entry.
            AddFreeWorldItemFromPlacerToPool(pair.Key);
            pair.Key.IsCollected = true;
            // The method returns right after Remove, so the loop does not go on over the changed
            // dictionary.
            _worldItemPlacers.Remove(pair.Key);
            return true;
          }
      }
      return false;
    }
    private void AddFreeWorldItemFromPlacerToPool(WorldItemSpawnPlacer itemPlacer)
    {
      if (_worldItemPlacers[itemPlacer] != null)
      {
        if (!_freeItems.ContainsKey(itemPlacer.ItemName))
          _freeItems[itemPlacer.ItemName] = new List<WorldItem>();
        _freeItems[itemPlacer.ItemName].Add(_worldItemPlacers[itemPlacer]);
        _worldItemPlacers[itemPlacer].transform.position = Vector3.zero;
        _worldItemPlacers[itemPlacer].ItemHolder = null;
        // Pooled items lose their holder, are moved to the origin and are hidden.
        _worldItemPlacers[itemPlacer].gameObject.SetActive(false);
      }
    }
    private WorldItem GetFreeWorldItemFromPool(string itemName)
    {
      if (_freeItems.ContainsKey(itemName))
      {
        if (_freeItems[itemName].Count > 0)
        {
          var worldItem = _freeItems[itemName][0];
          // Reactivated and refreshed through RefreshData before it is handed out.
          worldItem.gameObject.SetActive(true);
          worldItem.RefreshData();
          _freeItems[itemName].RemoveAt(0);
          return worldItem;
        }
      }
      //Create New WorldItem
    
      ItemBase itemBase       = FactoryManager.ItemBasePool.GetItem(itemName);
      string prefabRef        = !string.IsNullOrEmpty(itemBase.Prefab) ? itemBase.Prefab : itemBase.DefaultSpawnPrefab;
      GameObject newObject    = GameResourcesManager.InstantiateFromReference(prefabRef, null, false);
      WorldItem wItem         = newObject.GetComponent<WorldItem>();
      // ItemType takes the name the item was requested by, the same name used as its pool key.
      wItem.ItemType          = itemName;
      wItem.Init(_gameManager);
      wItem.transform.parent  = _worldItemsRoot.transform;
      return wItem;
    }
  }
}
