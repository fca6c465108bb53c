/*
 * Spawns and despawns the animals of one zone. Placers, each a spawn point with an animal type,
 * are rolled once from SpawnList, and animals are created at them only while the zone is both
 * initialized and activated. Init must run first, since it fetches the NavigationZoneApi that
 * InitializeZoneApi then uses to position placers. ActivateZone and InitializeZoneApi may come in
 * either order; whichever completes the pair does the spawning. DeactivateZone destroys the
 * animals but keeps the placers, so a later activation respawns the same types at the same points.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World.Spawn;
using Assets.Scripts.Controllers.World.ZoneSystem;
using Assets.Scripts.Controllers.World.ZoneSystem.ZoneApi;
using Assets.Scripts.Models;
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
    public class AnimalsSpawnZone : SpawnZone
    {
        #region Fields

        [HideInInspector]
        public List<AnimalSpawnPlacer> PlacerObjects = new List<AnimalSpawnPlacer>();

        /// <summary>
        /// Maps each placer to its live animal; a present key means that animal exists, which
        /// blocks double spawns and tells DisablePlacer what to destroy.
        /// </summary>
        [HideInInspector]
        private readonly Dictionary<AnimalSpawnPlacer, BasicLifeForm> _spawnedAnimals =
            new Dictionary<AnimalSpawnPlacer, BasicLifeForm>();

        public int HabitatId;
        public List<SerializedAnimalSpawnObject> SpawnList;

        [HideInInspector]
        public NavigationZoneApi ZoneApi;

        protected PlayerViewController Player;

        /// <summary>
        /// True from SpawnAnimalsInPlacers until RemoveAnimalsFromPlacers, so repeated activate or
        /// deactivate calls do nothing.
        /// </summary>
        private bool _animalsSpawned;

        #endregion

        #region Properties

        public bool Initialized { get; private set; }

        public bool Activated { get; private set; }

        #endregion

        #region Non-Public methods

        public override void Init(GameManager gameManager)
        {
            GameManager = gameManager;
            Player = GameManager.LevelManager.Player;
            var rend = gameObject.GetComponent<MeshRenderer>();
            // The zone mesh only marks the area, so its renderer is hidden.
            if (rend != null)
                rend.enabled = false;
            // Id derived from position: a zone at x 12.7, z -3.2 gets floor(9.5) = 9, and zones
            // whose x plus z floor to the same integer share an id.
            HabitatId = Mathf.FloorToInt(transform.position.x + transform.position.z);
            ZoneApi = GetComponent<NavigationZoneApi>();
            ZoneApi.Initialize(Player);
        }

        private void Update()
        {
        }

        #endregion

        #region Methods

        public void InitializeZoneApi()
        {
            ZoneApiOnInitialized();
        }

        private void ZoneApiOnInitialized()
        {
            Initialized = true;
            InitializePlacers();
            if (Activated && !_animalsSpawned)
                SpawnAnimalsInPlacers();
            ZoneApi.Initialized -= ZoneApiOnInitialized;
        }

        private void InitializePlacers()
        {
            foreach (var spawnObject in SpawnList)
            {
                if (spawnObject.SpawnableAnimal == AnimalType.None)
                    continue;
                // Each of the Amount entries rolls independently against Chance as a percentage,
                // so Amount 5 with Chance 40 gives two placers on average; Chance 100 always
                // passes because the float roll never exceeds 100.
                for (int i = 0; i < spawnObject.Amount; i++)
                {
                    if (UnityEngine.Random.Range(0f, 100f) <= spawnObject.Chance)
                    {
                        var placer = new AnimalSpawnPlacer();
                        placer.Position = ZoneApi.GetRandomPointOnNavMeshVector3();
                        placer.IsKilled = false;
                        placer.AnimalToSpawn = spawnObject.SpawnableAnimal;
                        placer.SpawnZone = this;
                        PlacerObjects.Add(placer);
                    }
                }
            }
        }

        public void ActivateZone()
        {
            Activated = true;
            if (Initialized && !_animalsSpawned)
                SpawnAnimalsInPlacers();
        }

        public void DeactivateZone()
        {
            Activated = false;
            if (Initialized && _animalsSpawned)
                RemoveAnimalsFromPlacers();
        }

        private void SpawnAnimalsInPlacers()
        {
            _animalsSpawned = true;
            foreach (var placer in PlacerObjects)
                EnablePlacer(placer);
        }

        private void RemoveAnimalsFromPlacers()
        {
            _animalsSpawned = false;
            foreach (var placer in PlacerObjects)
                DisablePlacer(placer);
        }

        private void EnablePlacer(AnimalSpawnPlacer placer)
        {
            if (!_spawnedAnimals.ContainsKey(placer))
            {
                // Habitat is assigned before Init so setup code that reads it finds the zone, for
                // example NavigationAgent.Initialize for a predator reads Habitat.ZoneApi and
                // moves the transform to a random point. Position and rotation are set after Init,
                // so they override any such placement.
                _spawnedAnimals[placer] = GetAnimalInstance(placer.AnimalToSpawn);
                _spawnedAnimals[placer].Habitat = this;
                _spawnedAnimals[placer].Init(GameManager);
                _spawnedAnimals[placer].transform.position = placer.Position;
                _spawnedAnimals[placer].transform.rotation = Quaternion.identity;
                // The behaviour is started only after the animal is fully placed and initialized.
                _spawnedAnimals[placer].Behaviour.Activate();
            }
        }

        private void DisablePlacer(AnimalSpawnPlacer placer)
        {
            if (_spawnedAnimals.ContainsKey(placer))
            {
                // Destroying the GameObject and dropping the key lets EnablePlacer create a fresh
                // animal on the next activation.
                Destroy(_spawnedAnimals[placer].gameObject);
                _spawnedAnimals.Remove(placer);
            }
        }
        
        protected override void SpawnObjects()
        {
        }

        private BasicLifeForm GetAnimalInstance(AnimalType animalType)
        {
            var template = FactoryManager.AnimalTemplatesPool.GetTemplate(animalType);
            var animal =
                GameResourcesManager.InstantiateFromReference(template.AnimalPrefab).
                    GetComponent<BasicLifeForm>();
            // Parenting to the zone keeps spawned animals under it in the hierarchy.
            animal.transform.parent = transform;
            return animal;
        }
        #endregion
    }
}
