/*
 * Sets up every AnimalsSpawnZone under this object in two waves, ordered by distance to the
 * player. Init collects the zones, calls each zone's Init, indexes them by HabitatId, and splits
 * them into a near list and a far list. One coroutine then calls InitializeZoneApi on the near
 * zones and polls once a second until each reports Initialized, after which a second coroutine
 * does the same for the far zones. Init pushes the inspector debug flag to the zones' ZoneApi, and
 * both coroutines are stopped when this object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
    public class AnimalsSpawnZonesAggregator : MonoBehaviour
    {
        public bool EnableDebug;
        private bool _enableDebug;

        [HideInInspector] public List<AnimalsSpawnZone> SpawnZones;
        /// <summary>
        /// Keyed by HabitatId. If two zones share an id, the later one in child order replaces the
        /// earlier one here, while both stay in SpawnZones; only the kept one is reached by
        /// SetDebugMode.
        /// </summary>
        [HideInInspector] public Dictionary<int, AnimalsSpawnZone> IdsToObject = new Dictionary<int, AnimalsSpawnZone>();

        private GameManager _gameManager;
        /// <summary>
        /// This is a squared distance, so the cutoff is 500 units: a zone 400 units from the player
        /// (160000) is high priority, and one 600 units away (360000) is low priority.
        /// </summary>
        private const float MIN_SQR_DIST_TO_ENABLE = 250000;

        private Coroutine _calcHighPriorityZonesCoroutine;
        private Coroutine _calcLowPriorityZonesCoroutine;

        private List<AnimalsSpawnZone> _highPriorityZones = new List<AnimalsSpawnZone>();
        private List<AnimalsSpawnZone> _lowPriorityZones = new List<AnimalsSpawnZone>();

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
            FindAllChildSpawnZones();
            InitializeAllSpawnZones();
            CalculateLoadPriorityByDistanceToPlayer();
            // StartCoroutine runs the body up to its first yield at once, so the near zones have
            // InitializeZoneApi called before SetDebugMode below. The far-zone coroutine is
            // started only by this one.
            _calcHighPriorityZonesCoroutine = StartCoroutine(CalculateHighPriorityZones());

            _enableDebug = EnableDebug;
            SetDebugMode(_enableDebug);
        }

        private void Update()
        {
            if (_enableDebug != EnableDebug)
                _enableDebug = EnableDebug;
        }

        private void FindAllChildSpawnZones()
        {
            SpawnZones = new List<AnimalsSpawnZone>(GetComponentsInChildren<AnimalsSpawnZone>());
        }

        private void InitializeAllSpawnZones()
        {
            foreach (var spawnZone in SpawnZones)
            {
                spawnZone.Init(_gameManager);
                IdsToObject[spawnZone.HabitatId] = spawnZone;
            }
        }

        private void CalculateLoadPriorityByDistanceToPlayer()
        {
            foreach (var spawnZone in SpawnZones)
            {
                var sqrDist = (spawnZone.transform.position - _gameManager.LevelManager.Player.CachedTransform.position).sqrMagnitude;
                if (sqrDist < MIN_SQR_DIST_TO_ENABLE)
                    _highPriorityZones.Add(spawnZone);
                else
                    _lowPriorityZones.Add(spawnZone);
            }
        }

        private IEnumerator CalculateHighPriorityZones()
        {
            foreach (var spawnZone in _highPriorityZones)
                spawnZone.InitializeZoneApi();
            bool zonesDataCalculated = false;
            while (!zonesDataCalculated)
            {
                zonesDataCalculated = true;
                foreach (var spawnZone in _highPriorityZones)
                    if (!spawnZone.Initialized)
                        zonesDataCalculated = false;
                // The wait comes after the check, so each wave lasts at least one second, even
                // when all zones are ready or the list is empty.
                yield return new WaitForSeconds(1);
            }
            _calcLowPriorityZonesCoroutine = StartCoroutine(CalculateLowPriorityZones());
        }
        private IEnumerator CalculateLowPriorityZones()
        {
            foreach (var spawnZone in _lowPriorityZones)
                spawnZone.InitializeZoneApi();
            bool zonesDataCalculated = false;
            while (!zonesDataCalculated)
            {
                zonesDataCalculated = true;
                foreach (var spawnZone in _lowPriorityZones)
                    if (!spawnZone.Initialized)
                        zonesDataCalculated = false;
                yield return new WaitForSeconds(1);
            }
        }

        private void SetDebugMode(bool debugModeOn)
        {
            foreach (var spawnZone in IdsToObject.Values)
                spawnZone.ZoneApi.EnableDebug = debugModeOn;
        }

        private void OnDestroy()
        {
            if (_calcHighPriorityZonesCoroutine != null)
                StopCoroutine(_calcHighPriorityZonesCoroutine);
            if (_calcLowPriorityZonesCoroutine != null)
                StopCoroutine(_calcLowPriorityZonesCoroutine);
        }
    }
}
