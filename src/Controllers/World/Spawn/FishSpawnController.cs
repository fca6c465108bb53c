/*
 * Keeps a small pool of fish objects. Every five seconds it frees fish that asked to be freed or
 * are far from the player, then places at most one free fish in water just ahead of the player.
 * While the player holds a fishing rod, NearFish tracks the nearest live, placed fish within reach
 * of the rod. Nothing runs unless Initialize found the spawner far enough from the player to build
 * the pool.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World.Underwater;
using Assets.Scripts.Models.PlayerItems.ItemControllers;
using UnityEngine;
using System.Collections.Generic;
namespace Assets.Scripts.Controllers.World.Spawn
{
  public class FishSpawnController : MonoBehaviour
  {
    public GameObject FishPrefab;
    private GameManager _gameManager;
    private float _updateTimer;
    /// <summary>
    /// True while the fish is placed in the world, false while it waits in the pool.
    /// </summary>
    private Dictionary<GameObject, bool> _fishPool;
    private bool _initialized;
    private GameObject _fishRoot;
    public int FishSpawnCount;
    public FishController NearFish { get; set; }

    public void Initialize(GameManager gameManager)
    {
      _gameManager = gameManager;
      // If the squared distance to the player is not above the threshold, no pool is built and
      // Update returns at once.
      if (CheckPlayerMagnitude())
      {
        CreateFishPool();
        _initialized = true;
      }
      else _initialized = false;
      FishSpawnCount = 5;
    }
        private void CreateFishPool()
    {
      _fishRoot = new GameObject("FishPool");
      _fishRoot.transform.position = Vector3.zero;
      _fishRoot.transform.rotation = Quaternion.identity;
      _fishPool = new Dictionary<GameObject, bool>();
      for (int i = 0; i < 3; i++) 
                CreateNewFish();
    }
    private void Update()
    {
      if (!_initialized) return;
      // _updateTimer starts at zero, so the first Update runs UpdateSpawnedFish at once and then
      // every 5 seconds.
      if (_updateTimer > 0)
        _updateTimer -= Time.deltaTime;
      else
      {
        UpdateSpawnedFish();
        _updateTimer = 5f;
      }
      PlayerViewController ps = _gameManager.LevelManager.Player;
      if(ps != null && ps.PlayerEquipmentController != null && ps.PlayerEquipmentController.GetCurrentItemController() is RodItemController)
        UpdateDistToFishingRod();
    }
    private void UpdateDistToFishingRod()
    {
      float distToRodLocal = 10000;
      // Cleared first, so NearFish stays null when no fish qualifies.
      NearFish = null;
      foreach (var fishPair in _fishPool)
      {
        FishController controller = fishPair.Key.GetComponent<FishController>();
        if (controller.IsDead || !fishPair.Value)
        {
          continue;
        }
              
        // 9 is the squared reach, so only fish within 3 units of the rod count, and the smallest
        // squared distance wins.
        if (controller.SqrDistToFishingRod < 9 && controller.SqrDistToFishingRod < distToRodLocal)
        {
          distToRodLocal = controller.SqrDistToFishingRod;
          NearFish = controller;
        }
              
      }
    }
        private void UpdateSpawnedFish()
    {
      // Runs first so that destroyed fish are dropped before GetComponent is called on their keys.
      CheckFish();
      List<GameObject> freeFish = new List<GameObject>();
      List<GameObject> needToFree = new List<GameObject>();

      // Changes are collected in lists and applied after the loop, because a Dictionary cannot be
      // modified while it is being enumerated.
      foreach (var fishPair in _fishPool)
      {
        FishController fishController = fishPair.Key.GetComponent<FishController>();
        if (fishController.NeedToBeFree)
        {
          needToFree.Add(fishPair.Key);
          continue;
        }

        if (fishController.IsDead)
        {
          continue;
        }
        if (!fishPair.Value)
          freeFish.Add(fishPair.Key);
        else if (fishController.IsFarFromPlayer())
        {    
          freeFish.Add(fishPair.Key);
          needToFree.Add(fishPair.Key);
        }
              
      }

      if (needToFree.Count > 0)
      {
        foreach (var go in needToFree)
        {
          _fishPool[go] = false;
          FishController controller = go.GetComponent<FishController>();
          controller.SetBusy(false);
          controller.NeedToBeFree = false;
          controller.IsDead = false;
        }
      }

      if (freeFish.Count > 0)
      {
        PlayerViewController player = _gameManager.LevelManager.Player;
        var posCache = player.CachedTransform.position;
        // Example: a player at (10, 0, 0) facing +x gives a ray from (12, 5, 0) that reaches down
        // to y = -5.
        var target = posCache + player.CachedTransform.forward * 2f;
        target.y += 5f;
        Ray ray = new Ray(target, Vector3.down);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 10f))
        {
          if (hit.collider != null)
          {
            WaterVolumeController waterVolumeController = hit.collider.GetComponent<WaterVolumeController>();
            // A fish is placed only on a WaterVolumeController hit, half a unit below the hit
            // point; a miss or any other hit leaves every fish in the pool.
            if (waterVolumeController != null)
            {
              // Only the first candidate is placed, so at most one fish enters the world per
              // cycle.
              freeFish[0].GetComponent<FishController>().SetBusy(true);
                
              var point = hit.point;
              point.y -= 0.5f;
              freeFish[0].GetComponent<FishController>().SetPosition(point);
              Debug.DrawLine(point, point + Vector3.up * 10, Color.cyan, 30);
              _fishPool[freeFish[0]] = true;
            }
          }
        }

      }
    }
        private void CheckFish()
    {
      List<GameObject> listToRemove = new List<GameObject>();
      foreach (var fishPair in _fishPool)
        if (fishPair.Key == null)
          listToRemove.Add(fishPair.Key);

      if(listToRemove.Count > 0)
      {
        foreach(var go in listToRemove)
        {
          _fishPool.Remove(go);
          // Each destroyed fish is replaced, which keeps the pool at the three fish made at start.
          CreateNewFish();
        }
      }
    }
        private void CreateNewFish()
    {
      GameObject newFish = Instantiate(FishPrefab, Vector3.zero, Quaternion.identity);
      newFish.transform.parent = _fishRoot.transform;
      _fishPool.Add(newFish, false);
      FishController fishController = newFish.GetComponent<FishController>();
      fishController.Initialize(_gameManager);
    }
    public bool CheckPlayerMagnitude()
    {
      Vector3 heading = transform.position - _gameManager.LevelManager.Player.transform.position;
      // Example: a spawner 500 units from the player gives 250000, which is above 175003, so the
      // pool is built.
      return heading.sqrMagnitude > 175003;
    }
  }
}
