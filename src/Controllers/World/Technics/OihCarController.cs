/*
 * Runs a drivable car that tracks fuel and the condition of nine parts, feeds player input to
 * VehicleController, animates the steering wheel and dashboard needles, and saves or restores its
 * state through CarSaveModel. Init must run before Update does anything: it builds the trunk
 * inventory, the part name, condition and item tables, and the hood controller. In each frame the
 * car is either parked, with inputs zeroed and a check for being tipped over, or driven, when fuel
 * and parts wear in proportion to speed. RepairCarPart and SetCarData change the same condition
 * table that CanDrive reads.
 */
using EVP;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.SaveModels;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Technics
{
    public class OihCarController : MonoBehaviour, IBaseInteractive
    {
        public Light CarHeadlight;
        public GameObject CarHeadlightGo;
        public Transform SteeringWheelObject;
        public GameObject TrunkObject;
        public GameObject HoodObject;

        public Transform SpeedArrow;
        public Transform GasLevelArrow;
        public Transform RpmArrow;

        /// <summary>
        /// Starting values that Init copies into GasLevel and CarPartsConditions; SetCarData
        /// overwrites them when a save is loaded.
        /// </summary>
        public float InitGasLevel;
        public float InitBodyCondition;
        public float InitBeltsCondition;
        public float InitOilCondition;
        public float InitSparkPlugsCondition;
        public float InitWheelFLCondition;
        public float InitWheelFRCondition;
        public float InitWheelRLCondition;
        public float InitWheelRRCondition;

        public GameObject PlayerPlaceInCar;
        public GameObject ExitPoint;

        private Transform _cachedTransform;

        private GameManager _gameManager;
        private PlayerViewController _player;

        /// <summary>
        /// Original local rotation of the steering wheel. Only its z is rewritten while driving, so
        /// x and y keep their authored values.
        /// </summary>
        private Vector3 _steeringWheelRot;
        private float _currentAccel;
        private float _currentSteer;

        /// <summary>
        /// Seconds the parked car has spent tipped over; once this passes 3, NeedRespawn is set.
        /// </summary>
        private float _tornUpTime;

        private bool _initialized;

        public bool OneTimeUse { get; set; }


        /// <summary>
        /// Per-frame increment added to the accumulated throttle in Update; a value of 0 resets the
        /// throttle. SteeringModifier works the same way for steering.
        /// </summary>
        public float AccelModifier { get; set; }

        public float SteeringModifier { get; set; }

        public VehicleController VehicleContr { get; set; }

        public VehicleAudio VehicleAudio { get; set; }

        public GameObject MainGameObject { get; set; }

        public int GlobalId { get; set; }

        public string PrefabName { get; set; }


        /// <summary>
        /// Fuel amount measured against MaxGasLevel, which is 60 after Init. The Gasoline condition
        /// is this amount as a percentage.
        /// </summary>
        public float GasLevel { get; set; }

        public float MaxGasLevel { get; set; }

        /// <summary>
        /// Item expected for each part during repair. Body has no entry because RepairCarPart
        /// handles it with metal fragments.
        /// </summary>
        public Dictionary<CarPartType, ItemBase> CarPartsTypes { get; set; }

        /// <summary>
        /// Conditions are out of 100, and RecalculateConditions lowers them and clamps them at 0.
        /// Gasoline is recomputed from GasLevel instead of being worn down.
        /// </summary>
        public Dictionary<CarPartType, float> CarPartsConditions { get; set; }

        public Dictionary<CarPartType, string> CarPartsNames { get; set; }

        public InventoryBox TrunkInventory { get; set; }

        /// <summary>
        /// Set by Update when a parked car stays tipped over; the next Use rights the car instead
        /// of entering it.
        /// </summary>
        public bool NeedRespawn { get; set; }

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
            _player = _gameManager.LevelManager.Player;
            _cachedTransform = transform;
            MainGameObject = gameObject;
            VehicleContr = gameObject.GetComponent<VehicleController>();
            VehicleAudio = gameObject.GetComponent<VehicleAudio>();
            // Must be set before the Gasoline condition below is computed, because it is the
            // divisor.
            MaxGasLevel = 60f;
            _steeringWheelRot = SteeringWheelObject.transform.localEulerAngles;
            PrefabName = "Pickup";

            // The trunk is initialized only after its slots, starting items and name are set.
            TrunkInventory = TrunkObject.AddComponent<InventoryBox>();
            TrunkInventory.MaxSlots = 8;
            TrunkInventory.InitialItems = new Dictionary<string, int>();
            TrunkInventory.Name = "Trunk";
            TrunkInventory.Init(_gameManager);
            TrunkInventory.Undestroyable = true;

            CarPartsNames = new Dictionary<CarPartType, string>();
            CarPartsNames[CarPartType.Body] = "ui-car_part-body";
            CarPartsNames[CarPartType.Oil] = "ui-car_part-oil";
            CarPartsNames[CarPartType.Belts] = "ui-car_part-belts";
            CarPartsNames[CarPartType.SparkPlugs] = "ui-car_part-spark_plugs";
            CarPartsNames[CarPartType.Gasoline] = "ui-car_part-gasoline";
            CarPartsNames[CarPartType.FrontLeftWheel] = "ui-car_part-fl_wheel";
            CarPartsNames[CarPartType.FrontRightWheel] = "ui-car_part-fr_wheel";
            CarPartsNames[CarPartType.RearLeftWheel] = "ui-car_part-rl_wheel";
            CarPartsNames[CarPartType.RearRightWheel] = "ui-car_part-rr_wheel";

            CarPartsConditions = new Dictionary<CarPartType, float>();
            CarPartsConditions[CarPartType.Body] = InitBodyCondition;
            CarPartsConditions[CarPartType.Oil] = InitOilCondition;
            CarPartsConditions[CarPartType.Belts] = InitBeltsCondition;
            CarPartsConditions[CarPartType.SparkPlugs] = InitSparkPlugsCondition;

            GasLevel = InitGasLevel;
            // For example, InitGasLevel 30 gives a starting Gasoline condition of 100 * 30 / 60 =
            // 50.
            CarPartsConditions[CarPartType.Gasoline] = 100f * GasLevel/MaxGasLevel;

            CarPartsConditions[CarPartType.FrontLeftWheel] = InitWheelFLCondition;
            CarPartsConditions[CarPartType.FrontRightWheel] = InitWheelFRCondition;
            CarPartsConditions[CarPartType.RearLeftWheel] = InitWheelRLCondition;
            CarPartsConditions[CarPartType.RearRightWheel] = InitWheelRRCondition;

            // Virtual step that fills CarPartsTypes; a subclass can override it to map parts to
            // other items.
            OnInitialize();

            var hood = HoodObject.AddComponent<CarHoodController>();
            hood.Init(_gameManager);
            hood.SetCar(this);

            _initialized = true;
        }

        protected virtual void OnInitialize()
        {
            CarPartsTypes = new Dictionary<CarPartType, ItemBase>();
            CarPartsTypes[CarPartType.Oil] = FactoryManager.ItemBasePool.GetItem("car_oil");
            CarPartsTypes[CarPartType.Belts] = FactoryManager.ItemBasePool.GetItem("car_belts");
            CarPartsTypes[CarPartType.SparkPlugs] = FactoryManager.ItemBasePool.GetItem("car_spark_plugs");
            CarPartsTypes[CarPartType.Gasoline] = FactoryManager.ItemBasePool.GetItem("Gasoline");
            CarPartsTypes[CarPartType.FrontLeftWheel] = FactoryManager.ItemBasePool.GetItem("car_wheel");
            CarPartsTypes[CarPartType.FrontRightWheel] = FactoryManager.ItemBasePool.GetItem("car_wheel");
            CarPartsTypes[CarPartType.RearLeftWheel] = FactoryManager.ItemBasePool.GetItem("car_wheel");
            CarPartsTypes[CarPartType.RearRightWheel] = FactoryManager.ItemBasePool.GetItem("car_wheel");
        }

        public void SetCarData(CarSaveModel carModel)
        {
            // Call after Init, which creates CarPartsConditions. carModel.InventoryList itself
            // must not be null, because only its inner list is checked.
            if(carModel.InventoryList.InventoryList != null && TrunkInventory != null)
            {
                List<Inventory> invList = new List<Inventory>();
                foreach(var inv in carModel.InventoryList.InventoryList)
                    invList.Add(inv.BuildInventoryBase());
                TrunkInventory.SetInventoryList(invList);
            }

            CarPartsConditions[CarPartType.Body] = carModel.BodyCondition;
            CarPartsConditions[CarPartType.Oil] = carModel.OilCondition;
            CarPartsConditions[CarPartType.Belts] = carModel.BeltCondition;
            CarPartsConditions[CarPartType.SparkPlugs] = carModel.SparkPlugsCondition;
            GasLevel = carModel.GasLevel;
            CarPartsConditions[CarPartType.Gasoline] = 100f * GasLevel/MaxGasLevel;

            CarPartsConditions[CarPartType.FrontLeftWheel] = carModel.WheelFLCondition;
            CarPartsConditions[CarPartType.FrontRightWheel] = carModel.WheelFRCondition;
            CarPartsConditions[CarPartType.RearLeftWheel] = carModel.WheelRLCondition;
            CarPartsConditions[CarPartType.RearRightWheel] = carModel.WheelRRCondition;

            // Position is restored in world space and rotation as local angles, matching what
            // GetModel writes.
            transform.position = carModel.Position;
            transform.localEulerAngles = carModel.Rotation;
        }
        
        public bool Use(PlayerViewController pvc = null)
        {
            // A flipped car is righted instead of being entered. Use returns true on every path.
            if(NeedRespawn)
            {
                Respawn();
                return true;
            }

            // Entering is refused while the player is under water, though the call still returns
            // true.
            if (_player.PlayerStatsController.IsUnderWater)
                return true;

            // The player's interaction controller holds the car being driven, and Update compares
            // against it to decide whether the player controls this car.
            _player.WorldInteractionController.CarController = this;
            _player.WorldInteractionController.EnterCar();
            
            return true;
        }

        public bool IsUsing()
        {
            PlayerViewController player = _gameManager.LevelManager.Player;
            return player.WorldInteractionController.CarController == this;
        }

        public void SwitchHeadlight()
        {
            // Each object toggles its own state, so the two flip together only if they start in
            // the same state.
            CarHeadlight.gameObject.SetActive(!CarHeadlight.gameObject.activeSelf);
            CarHeadlightGo.gameObject.SetActive(!CarHeadlightGo.gameObject.activeSelf);
        }

        public void RepairCarPart(CarPartType partType)
        {
            if (partType == CarPartType.Gasoline)
            {
                // Fuel comes from the first medium gas can, and one can adds as much as it holds.
                // With MaxGasLevel 60 and GasLevel 45, a can holding 10 leaves GasLevel at 55 and
                // empties the can. A can holding 20 fills the tank to 60 and keeps 5.
                int gasCnt = _player.InventoryController.PlayerInventory.GetAmountResource(FactoryManager.ItemBasePool.GetItem("gas_can_medium"));
                if (gasCnt > 0)
                {
                    var gasHolder = _player.InventoryController.PlayerInventory
                        .GetItemHolderByItemName("gas_can_medium", 1);
                    float needGas = MaxGasLevel - GasLevel;
                    if (needGas > gasHolder.FluidAmount)
                    {
                        GasLevel += gasHolder.FluidAmount;
                        gasHolder.FluidAmount = 0;
                    }
                    else
                    {
                        GasLevel += needGas;
                        gasHolder.FluidAmount -= needGas;
                    }
                    CarPartsConditions[CarPartType.Gasoline] = 100f * GasLevel/MaxGasLevel;
                }
            }
            else if (partType == CarPartType.Body)
            {
                ItemBase metalFragment = FactoryManager.ItemBasePool.GetItem("metal_fragment");
                int mFragmentCnt = _player.InventoryController.PlayerInventory.GetAmountResource(metalFragment);
                // One metal fragment is needed per missing point. Body at 72.6 floors to 72, so 28
                // fragments are needed. With only 10, the player loses all 10 and Body rises to
                // 82.6.
                int needFragments = 100 - Mathf.FloorToInt(CarPartsConditions[CarPartType.Body]);
                if (needFragments <= mFragmentCnt)
                {
                    _player.InventoryController.PlayerInventory.RemoveAmountResource(metalFragment, needFragments);
                    CarPartsConditions[CarPartType.Body] = 100f;
                }
                else
                {
                    _player.InventoryController.PlayerInventory.RemoveAmountResource(metalFragment, mFragmentCnt);
                    CarPartsConditions[CarPartType.Body] += mFragmentCnt;
                }
            }
            else
            {
                // Other parts are swapped rather than used up: if the carried part's condition is
                // higher than the installed one, the two conditions trade places. A carried 80
                // against an installed 30 gives the car 80 and leaves the item at 30. A worse
                // carried part changes nothing.
                int partCnt = _player.InventoryController.PlayerInventory.GetAmountResource(CarPartsTypes[partType]);
                if (partCnt > 0)
                {
                    var partHolder = _player.InventoryController.PlayerInventory
                        .GetItemHolderByItemName(CarPartsTypes[partType].Names[0], 1);
                    if (partHolder.Condition > CarPartsConditions[partType])
                    {
                        float buf = partHolder.Condition;
                        partHolder.Condition = CarPartsConditions[partType];
                        CarPartsConditions[partType] = buf;
                        // Flagging the bag and refreshing the quick slots makes the UI show the
                        // item's new condition.
                        _player.InventoryController.PlayerInventory.BagInventory.ChangedAndNeedsRefresh = true;
                        _player.PlayerUiController.GameScreenView.QuickSlotsPanel.Refresh();
                    }
                }
            }
        }

        private void Update()
        {
            // Skips frames before Init has cached the player and the vehicle components.
            if (!_initialized)
                return;

            if (_player.WorldInteractionController.CarController != this)
            {
                // A car nobody drives gets no steering or throttle and a light constant brake.
                VehicleContr.steerInput = 0f;
                VehicleContr.throttleInput = 0;
                VehicleContr.brakeInput = 0.3f;

                if (!NeedRespawn)
                {
                    // A roll between 60 and 181 degrees to either side counts as tipped. Staying
                    // tipped for more than 3 seconds flags the car for respawn, and any frame
                    // outside that range restarts the timer.
                    float s = _cachedTransform.localEulerAngles.z % 360f;
                    if ((s < 181f && s > 60f) || (s < 300f && s > 179f))
                        _tornUpTime += Time.deltaTime;
                    else
                        _tornUpTime = 0f;

                    if (_tornUpTime > 3f)
                        NeedRespawn = true;
                }
            }
            else
            {
                // CanDrive does not look at wheels or fuel. Fuel is tested here through GasLevel,
                // and if either test fails, steering and throttle are cut.
                if (GasLevel > 0 && CanDrive())
                {
                    // Throttle builds up by AccelModifier each frame within -1..1 and drops to 0
                    // at once when the modifier is 0. At 0.1 per frame it reaches full throttle in
                    // ten frames.
                    if (AccelModifier != 0f)
                    {
                        _currentAccel += AccelModifier;
                        if (_currentAccel > 1f) _currentAccel = 1f;
                        if (_currentAccel < -1f) _currentAccel = -1f;
                    }
                    else
                        _currentAccel = 0f;

                    if (SteeringModifier != 0f)
                    {
                        _currentSteer += SteeringModifier;
                        if (_currentSteer > 1f) _currentSteer = 1f;
                        if (_currentSteer < -1f) _currentSteer = -1f;
                    }
                    else
                        _currentSteer = 0f;

                    VehicleContr.steerInput = _currentSteer;
                    VehicleContr.throttleInput = _currentAccel;

                    // Fuel use and wear scale with speed. At speed 40 over a 0.02 s frame, s = 1.5
                    // * 0.02 * 40 / 60 = 0.02. That burns 0.004 fuel, raises the driving rating by
                    // 0.4 and wears oil by 0.0044.
                    float s = 1.5f * Time.deltaTime * Mathf.Abs(VehicleContr.speed) / 60;
                    float l = s/5f;
                    GasLevel -= l;
                    _gameManager.LevelManager.Player.PlayerStatsController.Ratings.PlayerDrived += (l * 100f);

                    RecalculateConditions(s);
                    ProcessArrows();
                }
                else
                    VehicleContr.steerInput = VehicleContr.throttleInput = 0f;

                // The steering wheel turns 100 degrees per unit of steer input, in the opposite
                // sign: steerInput 0.5 gives z = -50.
                _steeringWheelRot.z = -VehicleContr.steerInput * 100;
                SteeringWheelObject.localEulerAngles = _steeringWheelRot;
            }
        }

        private void ProcessArrows()
        {
            Vector3 loc = SpeedArrow.localEulerAngles;
            // Needle angles fall from a rest angle as the value rises. Speed 0 points at 145 and
            // speed 200/3 at -145. A full tank points at -60 and an empty one at 60. At 0 rpm the
            // needle points at 133, and at 6000 rpm at -107.
            loc.z = 145f - 290f * (3f*VehicleContr.speed/200f);
            SpeedArrow.localEulerAngles = loc;

            loc = GasLevelArrow.localEulerAngles;
            loc.z = (60f - 120f * (GasLevel / MaxGasLevel));
            GasLevelArrow.localEulerAngles = loc;

            loc = RpmArrow.localEulerAngles;
            loc.z = 133f - 240f * (VehicleAudio.simulatedEngineRpm / 6000f);
            RpmArrow.localEulerAngles = loc;
        }

        /// <summary>
        /// Only body, oil, belts and spark plugs can stop the car; worn-out wheels do not.
        /// </summary>
        public bool CanDrive()
        {
            return CarPartsConditions[CarPartType.Body] > 0f &&
                   CarPartsConditions[CarPartType.Oil] > 0f &&
                   CarPartsConditions[CarPartType.Belts] > 0f &&
                   CarPartsConditions[CarPartType.SparkPlugs] > 0f;
        }

        /// <summary>
        /// Each part wears at its own rate times the speed-based amount from Update. Every part
        /// except Gasoline is clamped so it stays at or above 0.
        /// </summary>
        private void RecalculateConditions(float speedValue)
        {
            CarPartsConditions[CarPartType.Body] -= 0.021f * speedValue;
            CarPartsConditions[CarPartType.Oil] -= 0.22f * speedValue;
            CarPartsConditions[CarPartType.Belts] -= 0.05f * speedValue;
            CarPartsConditions[CarPartType.SparkPlugs] -= 0.075f * speedValue;
            CarPartsConditions[CarPartType.Gasoline] = 100f * GasLevel/MaxGasLevel;
            CarPartsConditions[CarPartType.FrontLeftWheel] -= 0.034f * speedValue;
            CarPartsConditions[CarPartType.FrontRightWheel] -= 0.035f * speedValue;
            CarPartsConditions[CarPartType.RearLeftWheel] -= 0.034f * speedValue;
            CarPartsConditions[CarPartType.RearRightWheel] -= 0.033f * speedValue;

            if (CarPartsConditions[CarPartType.Body] < 0f) CarPartsConditions[CarPartType.Body] = 0f;
            if (CarPartsConditions[CarPartType.Oil] < 0f) CarPartsConditions[CarPartType.Oil] = 0f;
            if (CarPartsConditions[CarPartType.Belts] < 0f) CarPartsConditions[CarPartType.Belts] = 0f;
            if (CarPartsConditions[CarPartType.SparkPlugs] < 0f) CarPartsConditions[CarPartType.SparkPlugs] = 0f;
            if (CarPartsConditions[CarPartType.FrontLeftWheel] < 0f) CarPartsConditions[CarPartType.FrontLeftWheel] = 0f;
            if (CarPartsConditions[CarPartType.FrontRightWheel] < 0f) CarPartsConditions[CarPartType.FrontRightWheel] = 0f;
            if (CarPartsConditions[CarPartType.RearLeftWheel] < 0f) CarPartsConditions[CarPartType.RearLeftWheel] = 0f;
            if (CarPartsConditions[CarPartType.RearRightWheel] < 0f) CarPartsConditions[CarPartType.RearRightWheel] = 0f;
        }

        /// <summary>
        /// Rights the car by zeroing only its roll. Position, pitch and heading are kept, and the
        /// tipped timer restarts.
        /// </summary>
        public void Respawn()
        {
            if (NeedRespawn)
            {
                Vector3 loc = _cachedTransform.localEulerAngles;
                loc.z = 0f;
                _cachedTransform.localEulerAngles = loc;
                _tornUpTime = 0f;
                NeedRespawn = false;
            }
        }

        /// <summary>
        /// The Gasoline condition is not saved; SetCarData derives it again from GasLevel.
        /// </summary>
        public CarSaveModel GetModel()
        {
            CarSaveModel carModel = new CarSaveModel();
            carModel.PrefabName = PrefabName;
            carModel.BeltCondition = CarPartsConditions[CarPartType.Belts];
            carModel.BodyCondition = CarPartsConditions[CarPartType.Body];
            carModel.GasLevel = GasLevel;
            carModel.OilCondition = CarPartsConditions[CarPartType.Oil];
            carModel.SparkPlugsCondition = CarPartsConditions[CarPartType.SparkPlugs];
            carModel.WheelFLCondition = CarPartsConditions[CarPartType.FrontLeftWheel];
            carModel.WheelFRCondition = CarPartsConditions[CarPartType.FrontRightWheel];
            carModel.WheelRLCondition = CarPartsConditions[CarPartType.RearLeftWheel];
            carModel.WheelRRCondition = CarPartsConditions[CarPartType.RearRightWheel];

            Transform carTransform = transform;

            carModel.Position = carTransform.position;
            carModel.Rotation = carTransform.localEulerAngles;

            carModel.InventoryList = new InventoryBaseListSaveModel(TrunkInventory.GetInventoryList());

            return carModel;
        }
    }
}
