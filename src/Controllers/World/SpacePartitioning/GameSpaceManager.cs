/*
 * Splits the world into a grid of square clusters and puts each resource placer, item placer, tree
 * and animal spawn zone into the cluster that holds its position. Clusters are switched on or off
 * by their distance from the player. Enabling a cluster asks SpawnPoolController to place pooled
 * producers and items and activates its animal zones; disabling returns the objects to the pools
 * and deactivates the zones. Initialize must run once before ManualUpdate, and active clusters are
 * also kept in a separate list.
 */
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.World.Spawn;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;
using System.Collections.Generic;
namespace Assets.Scripts.Controllers.World.SpacePartitioning
{
  public class GameSpaceManager : MonoBehaviour
  {
    private GameManager   _gameManager;
    private bool          _initialized;
   
    private const float MAX_DISTANCE_TO_SPACE_PART  = 4000; // sqrMagn = 16000000 => dist = 4000
    private const float DIST_TO_ENABLE_CLUSTER      = 2000f;
    private const float CLUSTER_SIZE                = 2000f;
    private const float CLUSTER_SIZE_HALF           = 1000f;
    
    /// <summary>
    /// Square of DIST_TO_ENABLE_CLUSTER (2000 * 2000), so the distance check needs no square root.
    /// </summary>
    private const float SQR_DIST_TO_ENABLE = 4000000;
    
    private List<GameSpaceCluster> _gameSpaceClusters;
    /// <summary>
    /// Clusters currently active; the forced enable and disable paths keep it free of duplicates.
    /// </summary>
    private List<GameSpaceCluster> _gameSpaceClustersActive;
    /// <summary>
    /// The same clusters keyed by their integer PosX and PosZ, the key FastClusterSearch computes.
    /// </summary>
    private Dictionary<IntVector2, GameSpaceCluster> _clustersByPos;

    
    public void Initialize(GameManager gameManager)
    {
      _gameManager = gameManager;
      _gameSpaceClusters          = new List<GameSpaceCluster>();
      _gameSpaceClustersActive    = new List<GameSpaceCluster>();
      _clustersByPos              = new Dictionary<IntVector2, GameSpaceCluster>();
      // Clusters must exist before the Refresh calls assign content to them. RefreshClustersState
      // runs last so the forced enable or disable covers everything assigned.
      GenerateClusters();
      RefreshResourceSpawners();
      RefreshItemsSpawners();
      RefreshTrees();
      RefreshAnimalsSpawnZones();
      RefreshClustersState();
      // Set last, so ManualUpdate does nothing until all content is assigned.
      _initialized = true;
    }

    public void ManualUpdate(float timeDelta)
    {
      if (!_initialized) return;

      var showDebugInfo = _gameManager.LevelManager.EnableDebug;

      var playerPos = _gameManager.LevelManager.Player.CachedTransform.position;
      foreach (var cluster in _gameSpaceClusters)
      {
                // Every cluster is checked each tick, but SetClusterActive and SetClusterDisabled
                // act only when the flag changes, so contents are not re-spawned every frame.
                if (CheckIfEnabledByDistanceToPlayer(cluster, playerPos))
                  SetClusterActive(cluster);
                else
                  SetClusterDisabled(cluster);

                // Ticked whether the cluster is active or not.
                cluster.ManualUpdate(timeDelta, showDebugInfo);
      }
    }

    private bool CheckIfEnabledByDistanceToPlayer(GameSpaceCluster cluster, Vector3 playerPos)
    {
      // Only the horizontal plane counts. Example: a player at (1500, 30, 500) and a cluster at
      // (0, 0) give 1500² + 500² = 2,500,000, which is under 4,000,000, so the cluster is enabled.
      Vector2 clusterPlayerPos = new Vector2(playerPos.x - cluster.PosX, playerPos.z - cluster.PosZ); 
      return clusterPlayerPos.sqrMagnitude < SQR_DIST_TO_ENABLE;
    }


    /// <summary>
    /// The key is the centre of the cluster holding the point. Example: x = 500 gives dX = 0;
    /// x = -1500 gives dX = -2000. Returns null when no cluster has the key, and callers
    /// then scan every cluster.
    /// </summary>
    public GameSpaceCluster FastClusterSearch(Vector3 posInGameWorld)
    {
      float dX = Mathf.FloorToInt((posInGameWorld.x + CLUSTER_SIZE_HALF) / CLUSTER_SIZE) * CLUSTER_SIZE;
      // Example: z = 1000 gives floor(2000 / 2000) * 2000 = 2000, a key no cluster in this grid
      // has, so the caller falls back to a scan.
      float dZ = Mathf.FloorToInt((posInGameWorld.z + CLUSTER_SIZE_HALF) / CLUSTER_SIZE) * CLUSTER_SIZE;

      IntVector2 clusterKey = new IntVector2((int)dX,  (int)dZ);
      if(_clustersByPos.ContainsKey(clusterKey))
        return _clustersByPos[clusterKey];
      return null;
    }

    private void GenerateClusters()
    {
      // Both loops run only for -2000 and 0, making four clusters keyed (-2000, -2000), (-2000,
      // 0), (0, -2000) and (0, 0).
      for(float i = -2000; i < 2000; i+=CLUSTER_SIZE)
      {
        for (float j = -2000; j < 2000; j += CLUSTER_SIZE)
        {
          GameSpaceCluster cluster = new GameSpaceCluster();
          cluster.PosX = i;
          cluster.PosZ = j;
          cluster.Size = CLUSTER_SIZE;
          _gameSpaceClusters.Add(cluster);
          IntVector2 clusterKey = new IntVector2((int)i, (int)j);
          _clustersByPos[clusterKey] = cluster;
        }
      }
    }
    private void RefreshResourceSpawners()
    {
      
      var agregatorResources = _gameManager.LevelManager.ResourceSpawnZonesAgregator;
      if(agregatorResources == null)
      {
        Debug.LogWarning("ResourceSpawnZonesAgregator for Resource Spawn Zones not found!");
        return;
      }
      // Each placer goes to at most one cluster: the keyed lookup first, then the first cluster
      // whose IsPointInside accepts the position. A placer matched by neither is never enabled by
      // this manager.
      foreach (var spawnZone in agregatorResources.ResourceSpawnZones)
      {
        foreach (var placer in spawnZone.ResourceProducerPlacers)
        {
          GameSpaceCluster clusterForFastSearch = FastClusterSearch(placer.Position);
          if (clusterForFastSearch != null)
          {
            clusterForFastSearch.AddMineSources(placer);
            continue;
          }

          foreach (GameSpaceCluster cluster in _gameSpaceClusters)
            if (cluster.IsPointInside(placer.Position))
            {
              cluster.AddMineSources(placer);
              break;
            }
        }
      }
    }
    private void RefreshItemsSpawners()
    {

      var agregatorResources = _gameManager.LevelManager.ResourceSpawnZonesAgregator;
      if (agregatorResources == null)
      {
        Debug.LogWarning("ResourceSpawnZonesAgregator for Item Spawners not found!");
        return;
      }
      foreach (var spawnZone in agregatorResources.WorldItemsSpawnZones)
      {
        foreach (var placer in spawnZone.WorldItemsPlacers)
        {
          // Same lookup-then-scan assignment as for resource placers.
          GameSpaceCluster clusterForFastSearch = FastClusterSearch(placer.Position);
          if (clusterForFastSearch != null)
          {
            clusterForFastSearch.AddItemPlacer(placer);
            continue;
          }

          foreach (GameSpaceCluster cluster in _gameSpaceClusters)
            if (cluster.IsPointInside(placer.Position))
            {
              cluster.AddItemPlacer(placer);
              break;
            }
        }
      }
    }

    public void RefreshAnimalsSpawnZones()
    {
      // Without an aggregator it logs and returns, and the other Refresh methods still run.
      if (_gameManager.LevelManager.AnimalsSpawnZonesAggregator == null)
      {
        Debug.LogWarning("AnimalsSpawnZonesAggregator for Animals Spawn Zones not found!");
        return;
      }

      foreach(var spawnZoneBase in _gameManager.LevelManager.AnimalsSpawnZonesAggregator.SpawnZones)
      {
        // A zone is placed by its centre only, so each zone belongs to at most one cluster.
        Vector3 zoneCenter = spawnZoneBase.ZoneApi.Center;
        GameSpaceCluster clusterForFastSearch = FastClusterSearch(zoneCenter);
        if (clusterForFastSearch != null)
        {
          clusterForFastSearch.AddAnimalSpawnZone(spawnZoneBase);
          continue;
        }

        foreach (GameSpaceCluster cluster in _gameSpaceClusters)
          if (cluster.IsPointInside(zoneCenter))
          {
            cluster.AddAnimalSpawnZone(spawnZoneBase);
            break;
          }
      }
    }

    private void RefreshTrees()
    {
      TreeInstance[] trees = Terrain.activeTerrain.terrainData.treeInstances;
      Vector3 terrainPos = Terrain.activeTerrain.transform.position;
      Vector3 terrainSize = Terrain.activeTerrain.terrainData.size;
      for (int i = 0; i < trees.Length; i++)
      {
        TreeInstance currentTree  = trees[i];
        // TreeInstance.position is normalized to the terrain, so it is scaled by the terrain size
        // and offset by the terrain position. Example: size (1000, 600, 1000), position (0.5, 0,
        // 0.25) and terrain at (-500, 0, -500) give (0, 0, -250).
        Vector3 globVector        = Vector3.Scale(terrainSize, currentTree.position) + terrainPos;
        GameSpaceCluster clusterForFastSearch = FastClusterSearch(globVector);
        if (clusterForFastSearch != null)
        {
          // Keeps the tree's index in the terrain's tree array together with its world position
          // and height scale.
          BasicTreeData item = new BasicTreeData(globVector, currentTree.heightScale, i); 
          clusterForFastSearch.AddTree(item);
        }
        else
        {
          foreach (GameSpaceCluster cluster in _gameSpaceClusters)
            if (cluster.IsPointInside(globVector))
            {
              BasicTreeData item = new BasicTreeData(globVector, currentTree.heightScale, i);
              cluster.AddTree(item);
              break;
            }
        }
      }
    }
    
    public void RefreshClustersState()
    {
      // Brings each cluster's contents into line with its current IsActive flag, running the
      // enable or disable path even when the flag has not changed.
      foreach (var cluster in _gameSpaceClusters) 
        if(cluster.IsActive)
          EnableClusterForced(cluster);
        else
          DisableClusterForced(cluster);
    }
    
    public List<GameSpaceCluster> GetActiveClusters()
    {
      // Returns the live list, not a copy; it changes as clusters toggle.
      return _gameSpaceClustersActive;
    }

    public void SetClusterActive(GameSpaceCluster cluster)
    {
      if (!cluster.IsActive)
        EnableClusterForced(cluster);
    }

    public void SetClusterDisabled(GameSpaceCluster cluster)
    {
      if (cluster.IsActive)
        DisableClusterForced(cluster);
    }

    private void EnableClusterForced(GameSpaceCluster cluster)
    {
      cluster.IsActive = true;
      // The forced path can run on a cluster that is already active, so this check keeps the list
      // free of duplicates.
      if(!_gameSpaceClustersActive.Contains(cluster))
        _gameSpaceClustersActive.Add(cluster);
      EnableResourceProducersForced(cluster);
      EnableWorldItemsForced(cluster);
      EnableAnimalSpawnersForced(cluster);
    }

    private void DisableClusterForced(GameSpaceCluster cluster)
    {
      cluster.IsActive = false;
      if(_gameSpaceClustersActive.Contains(cluster))
        _gameSpaceClustersActive.Remove(cluster);
      DisableResourceProducersForced(cluster);
      DisableWorldItemsForced(cluster);
      DisableAnimalSpawnersForced(cluster);
    }

    private void EnableResourceProducersForced(GameSpaceCluster cluster)
    {
      // SpawnPoolController ignores placers that already hold a producer, so repeated enabling
      // creates no extra objects.
      foreach (ResourceProducerWorldPlacer producerWorldPlacer in cluster.MineSources)
        _gameManager.LevelManager.SpawnPoolController.EnableProducerPlacerAndAddResourceProducerToIt(producerWorldPlacer);
    }
    private void DisableResourceProducersForced(GameSpaceCluster cluster)
    {
      foreach (ResourceProducerWorldPlacer producerWorldPlacer in cluster.MineSources)
        _gameManager.LevelManager.SpawnPoolController.RemoveResourceProducerFromPlacerAndAddToPool(producerWorldPlacer);
    }
    private void EnableWorldItemsForced(GameSpaceCluster cluster)
    {
      foreach (WorldItemSpawnPlacer itemPlacer in cluster.ItemsPlacers)
        _gameManager.LevelManager.SpawnPoolController.EnableWorldItemPlacerAndPlaceItemInIt(itemPlacer);
    }
    private void DisableWorldItemsForced(GameSpaceCluster cluster)
    {
      foreach (WorldItemSpawnPlacer itemPlacer in cluster.ItemsPlacers)
        _gameManager.LevelManager.SpawnPoolController.DisableWorldItemPlacerAndAddItemToPool(itemPlacer);
    }
    private void EnableAnimalSpawnersForced(GameSpaceCluster cluster)
    {
      foreach (var spawnZoneBase in cluster.AnimalSpawnZones)
        spawnZoneBase.ActivateZone();
    }
    private void DisableAnimalSpawnersForced(GameSpaceCluster cluster)
    {
      foreach (var spawnZoneBase in cluster.AnimalSpawnZones)
        spawnZoneBase.DeactivateZone();
    }
  }
}
