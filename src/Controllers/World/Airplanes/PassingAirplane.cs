/*
 * Flies an airplane model in a straight line along world +z across a 6000-unit path centred on the
 * object's placed position. It plays a flyby sound partway along and drops a loot crate at the
 * midpoint. Init caches the transform and flight settings and must run before StartFlight, which
 * moves the object to the path start, shows the model and sets InFlight. Update then advances the
 * plane each frame and fires each trigger once per flight through its flag. At the far end it
 * hides the model and returns the object to its placed position. Crate contents are rolled from
 * random ranges scaled by the player's Luck stat and by the level passed to StartFlight.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Airplanes
{
    public class PassingAirplane : MonoBehaviour
    {
        public GameObject AirplaneModel;
        public AirplaneLightsController LightsController;

        private GameManager _gameManager;
        private Transform _cachedTransform;
        private Vector3 _initPosition;
        private Vector3 _startFlightPosition;
        private float _flightDistance;
        private float _flightDistancePassed;
        private float _flightSpeed;
        private float _soundPlayDistancePart;
        private float _dropPointDistancePart;
        private bool _soundPlayPointPassed;
        private bool _dropPointPassed;
        private int _maxRewardLevel;

        public bool InFlight { get; private set; }

        private void Awake()
        {
            // The model stays hidden until a flight starts.
            if (AirplaneModel.activeSelf)
                AirplaneModel.SetActive(false);
        }

        public void Init(GameManager gameManager, bool isNight = true)
        {
            _gameManager = gameManager;

            _cachedTransform = transform;
            _initPosition = _cachedTransform.position;

            // At 200 units per second, a 6000-unit flight lasts 30 seconds.
            _flightDistance = 6000f;
            _flightSpeed = 200f;

            // Triggers are fractions of the path: the sound plays after 2100 units and the drop
            // happens after 3000, directly over the placed position.
            _soundPlayDistancePart = 0.35f;
            _dropPointDistancePart = 0.5f;

            LightsController.SetMode(isNight);
        }

        public void StartFlight(int maxRewardLevel = 0)
        {
            _maxRewardLevel = maxRewardLevel;
            _flightDistancePassed = 0f;
            _soundPlayPointPassed = false;
            _dropPointPassed = false;
            // Starts half the path behind the placed position, so the flight runs from z-3000 to
            // z+3000; only z changes during flight.
            _cachedTransform.position = new Vector3(_initPosition.x, _initPosition.y, _initPosition.z - _flightDistance / 2);
            _startFlightPosition = _cachedTransform.position;
            AirplaneModel.SetActive(true);
            InFlight = true;
        }

        private void Update()
        {
            if (InFlight)
            {
                var currentPos = _cachedTransform.position;
                // The fraction is checked before this frame's movement, so a trigger fires on the
                // frame after its threshold is crossed.
                var flightDistancePart = _flightDistancePassed / _flightDistance;

                if (flightDistancePart >= _soundPlayDistancePart && !_soundPlayPointPassed)
                    PlaySound();

                if (flightDistancePart >= _dropPointDistancePart && !_dropPointPassed)
                    MakeDrop();

                // The end test uses position rather than the distance counter, and the last step
                // can overshoot the end by up to one frame's movement.
                if (currentPos.z < _initPosition.z + _flightDistance / 2)
                {
                    var dist = _flightSpeed * Time.deltaTime;
                    _flightDistancePassed += dist;
                    currentPos.z += dist;
                    _cachedTransform.position = currentPos;
                }
                else
                {
                    AirplaneModel.SetActive(false);
                    InFlight = false;
                    _cachedTransform.position = _initPosition;
                }
            }
        }

        private void PlaySound()
        {
            _gameManager.SoundManager.PlayAtmosphereFx("airplane_pass");
            _soundPlayPointPassed = true;
        }

        private void MakeDrop()
        {
            // The crate is placed at the plane's current position with zero rotation; rewards are
            // set only if the spawned object carries an InventoryBox.
            var dropBox = _gameManager.LevelManager.WorldObjectsCreator
                .CreateAirdropObject(FactoryManager.ItemBasePool.GetItem("airdrop_box") as ItemGroundPlaced, transform.position, Vector3.zero);

            var component = dropBox.GetComponent<InventoryBox>();
            if (component != null)
            {
                SetReward(component);
                component.OpeningLuckPointsReward = 1.25f;
            }

            _dropPointPassed = true;
        }

        private void SetReward(InventoryBox dropBox)
        {
            dropBox.MaxSlots = 8;
            dropBox.InitialItems = new System.Collections.Generic.Dictionary<string, int>();

            // Integer Random.Range excludes its maximum, so water is 1 to 7 and fish is 2 or 3.
            dropBox.InitialItems["water_bottle"] = UnityEngine.Random.Range(1, 8);
            dropBox.InitialItems["canned_food_fish"] = UnityEngine.Random.Range(2, 4);

            // Luck is 1 plus twice the stat's progress; a progress of 0.5 gives 2, which doubles
            // every luck-scaled range below.
            var luck = 1f + _gameManager.LevelManager.Player.PlayerStatsController.Skills.UpgradableStats["Luck"].GetProgressToMax() * 2f;

            // The 0 to 69 roll falls into exactly one 10-wide band, so each crate gets one seed
            // type. For example, a roll of 34 gives chilli, counted as the ceiling of 1x to 2x
            // luck, which is 2 to 4 at luck 2.
            var seedChance = UnityEngine.Random.Range(0, 70);
            if (seedChance < 10)
                dropBox.InitialItems["seed_corn"] = Mathf.CeilToInt(UnityEngine.Random.Range(1f * luck, 2f * luck));
            if (seedChance >= 10 && seedChance < 20)
                dropBox.InitialItems["seed_aubergine"] = Mathf.CeilToInt(UnityEngine.Random.Range(1f * luck, 2f * luck));
            if (seedChance >= 20 && seedChance < 30)
                dropBox.InitialItems["seed_carrot"] = Mathf.CeilToInt(UnityEngine.Random.Range(1f * luck, 2f * luck));
            if (seedChance >= 30 && seedChance < 40)
                dropBox.InitialItems["seed_chilli"] = Mathf.CeilToInt(UnityEngine.Random.Range(1f * luck, 2f * luck));
            if (seedChance >= 40 && seedChance < 50)
                dropBox.InitialItems["seed_cucumber"] = Mathf.CeilToInt(UnityEngine.Random.Range(1f * luck, 2f * luck));
            if (seedChance >= 50 && seedChance < 60)
                dropBox.InitialItems["seed_lettuce"] = Mathf.CeilToInt(UnityEngine.Random.Range(1f * luck, 2f * luck));
            if (seedChance >= 60 && seedChance < 70)
                dropBox.InitialItems["seed_onion"] = Mathf.CeilToInt(UnityEngine.Random.Range(1f * luck, 2f * luck));

            var addItem = 0;

            // For a level outside 1 to 5, addItem stays 0 and the crate gets ammo. Otherwise
            // addItem lies between 0 and the level.
            if (_maxRewardLevel > 0 && _maxRewardLevel <= 5)
                addItem = UnityEngine.Random.Range(0, _maxRewardLevel + 1);

            // Only one branch matches addItem, and level 4 is the one that adds two item types; at
            // luck 1, ammo is 6 to 12.
            if (addItem == 0)
                dropBox.InitialItems["ammo_colt"] = Mathf.CeilToInt(UnityEngine.Random.Range(6f * luck, 12f * luck));

            if (addItem == 1)
                dropBox.InitialItems["metal_fragment"] = Mathf.CeilToInt(UnityEngine.Random.Range(6f * luck, 12f * luck));

            if (addItem == 2)
                dropBox.InitialItems["wood_plank"] = Mathf.CeilToInt(UnityEngine.Random.Range(6f * luck, 12f * luck));

            if (addItem == 3)
                dropBox.InitialItems["glass_fragment"] = Mathf.CeilToInt(UnityEngine.Random.Range(40f * luck, 80f * luck));

            if (addItem == 4)
            {
                dropBox.InitialItems["gunpowder"] = Mathf.CeilToInt(UnityEngine.Random.Range(14f * luck, 38f * luck));
                // The glass_wall count isn't random: it is the ceiling of luck, for example 2 at
                // luck 1.5.
                dropBox.InitialItems["glass_wall"] = Mathf.CeilToInt(1 * luck);
            }

            // The integer roll of 20 to 59 is multiplied by luck before rounding up, so luck 1.5
            // with a roll of 30 gives 45.
            if (addItem == 5)
                dropBox.InitialItems["metal_fragment"] = Mathf.CeilToInt(UnityEngine.Random.Range(20, 60) * luck);

            // Slots and contents are filled in before Init is called on the box, and Undestroyable
            // is set after it.
            dropBox.Name = "Air Drop";
            dropBox.Init(_gameManager);
            dropBox.Undestroyable = true;
        }
    }
}
