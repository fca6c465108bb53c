/*
 * Moves one shared ResourceProducer, loaded from the TreeBaseResSpawner resource, onto the terrain
 * tree closest to the player. Update counts down a timer and calls UpdateTrees, which scans the
 * trees of the active space-partition clusters and picks the nearest by squared distance. If that
 * tree differs from the last one used, UpdateTrees re-runs the producer's Init, scales it by the
 * tree's HeightScale and lifts it above the tree.
 */
using Assets.Scripts.Controllers.World.SpacePartitioning;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.ResourceMining.MiningTrees
{
    public class TerrainTreeResourceSpawnManager : MonoBehaviour
    {
        private GameManager _gameManager;

        private ResourceProducer _treeResSpawner;

        private float _refreshTimer;
        /// <summary>
        /// Starts at 5 while the interval is 1, so the first scan comes about five seconds after
        /// Init and later scans come about every second.
        /// </summary>
        private float _refreshTimerCurrent = 5;
        private Vector3 _defaultResSpawnerScale;
        private Vector3 _prevTreePosition;
        private bool _initialized = false;

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
            GameObject prefab = Resources.Load<GameObject>("TreeBaseResSpawner");
            _treeResSpawner = Instantiate(prefab, Vector3.zero, Quaternion.identity).GetComponent<ResourceProducer>();
            _defaultResSpawnerScale = _treeResSpawner.transform.localScale;
            _refreshTimer = 1;
            _prevTreePosition = Vector3.zero;
            _initialized = true;
        }

        private void Update()
        {
            if (!_initialized)
                return;
            if (_refreshTimerCurrent <= 0)
                UpdateTrees();
            _refreshTimerCurrent -= Time.deltaTime;
        }

        private void UpdateTrees()
        {
            _refreshTimerCurrent = _refreshTimer;
            
            // The timer is already reset, so a terrain with no trees is checked again at the next
            // interval.
            if (Terrain.activeTerrain.terrainData.treeInstanceCount == 0)
                return;

             // A squared distance cap of 100000000, so trees more than 10000 units away are never
             // picked.
             float minDist = 100000000;
             var allClusters = _gameManager.LevelManager.GameSpaceManager.GetActiveClusters();
             BasicTreeData closestTree = null;
             bool hasAnyTree = false;
            foreach (var cluster in allClusters)
            {
                 foreach (var tree in cluster.TreesInstances)
                 {
                     float dist = (tree.Position - _gameManager.LevelManager.Player.CachedTransform.position).sqrMagnitude;
                     if (dist < minDist)
                     {
                         hasAnyTree = true;
                         minDist = dist;
                         closestTree = tree;
                     }
                 }
            }

             if (closestTree == null)
                 return;
            
             //optimisation
             if ((closestTree.Position - _prevTreePosition).sqrMagnitude < 0.25f)
                 return;

             if (hasAnyTree)
                 if ((closestTree.Position - _treeResSpawner.transform.position).sqrMagnitude > 1f)
                 {
                     _treeResSpawner.Init(_gameManager);
                     // Example: a default scale of (1, 2, 1) and a HeightScale of 1.5 give (1.5,
                     // 3, 1.5), and the producer is placed 3 units above the tree's base.
                     _treeResSpawner.transform.localScale = _defaultResSpawnerScale * closestTree.HeightScale;
                     Vector3 pos = closestTree.Position;
                     pos.y += _treeResSpawner.transform.localScale.y;
                     _treeResSpawner.transform.position = pos;
                     _prevTreePosition = closestTree.Position;
                 }
        }
    }
}
