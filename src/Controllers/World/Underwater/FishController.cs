/*
 * Drives one fish as a hittable swimmer. While marked busy, it swims in straight legs: each leg
 * picks a random horizontal direction and a 5 to 10 unit length, shortened to stop 0.2 before any
 * collider in the way, and reverses direction once if the end point is too close to the bottom.
 * The fish moves along each leg by interpolation at 1.5 units per second and tracks its squared
 * distance to the equipped fishing rod. Hits lower its hit points, and once they drop below zero
 * it becomes a pickup of raw sea bream. Initialize must run before Update.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World.Base;
using static Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.MultiplayerWorld;
using Assets.Scripts.Models.PlayerItems.ItemControllers;

using UnityEngine;

namespace Assets.Scripts.Controllers.World.Underwater
{
    public class FishController : MonoBehaviour, IHitable
    {
        private PlayerViewController _pvc;

        private Transform _cachedTransform;

        private bool _isBusy;

        private Vector3 _targetPoint;
        private Vector3 _startPoint;
        private Vector3 _travelDirection;

        private float _travelTime;
        private float _travelTimeFull;
        private float _travelSpeed;
        private float _interPoint;
        private float _travelRange;

        private float _fishHp;
        private float _fishMaxHp;

        public bool IsDead { get; set; }
        public bool NeedToBeFree { get; set; }
        public float SqrDistToFishingRod { get; set; }

        public void Initialize(GameManager gameManager)
        {
            _pvc = gameManager.LevelManager.Player;
            _cachedTransform = transform;
            GetComponent<Animation>().Play();
            // Starting at 1 makes the first busy frame plan a new leg.
            _interPoint = 1f;
            _travelSpeed = 1.5f;

            _fishMaxHp = 8f;
            _fishHp = _fishMaxHp;
        }

        public bool IsFarFromPlayer()
        {
            // 900 is 30 squared, so this is true beyond 30 units from the player.
            return (_pvc.CachedTransform.position - _cachedTransform.position).sqrMagnitude > 900f;
        }

        public void SetBusy(bool isBusy)
        {
            _isBusy = isBusy;
        }

        public void Hit(ItemBase weapon, float damageCoeff)
        {
            _fishHp -= weapon.DamagePoints * damageCoeff;

            // Death needs hit points below zero, not at zero: 8 HP minus 4 damage times 2 leaves
            // 0, and the fish lives.
            if (_fishHp < 0f && !IsDead)
                OnDeath();
        }

        public MaterialType GetMaterialType()
        {
            return MaterialType.Meat;
        }

        public void SetMaxHp(float newHp)
        {
            // Sets the current hit points only; GetMaxHp still returns the value from Initialize.
            _fishHp = newHp;
        }

        public float GetMaxHp()
        {
            return _fishMaxHp;
        }

        public float GetHp()
        {
            return _fishHp;
        }

        public bool NeedShowDamage()
        {
            return true;
        }

        private void Update()
        {
            if (IsDead)
                return;

            // Catches hit points pushed below zero by SetMaxHp, which doesn't check for death
            // itself.
            if (_fishHp < 0f && !IsDead)
            {
                OnDeath();
                return;
            }

            // Only a busy fish moves or tracks the rod; otherwise the else branch holds it at the
            // world origin every frame.
            if (_isBusy)
            {
                if (_interPoint >= 1f)
                    RecalculateMovement();
                else
                {
                    _travelTime += Time.deltaTime;
                    _interPoint = _travelTime / _travelTimeFull;
                    _cachedTransform.position = Vector3.Lerp(_startPoint, _targetPoint, _interPoint);
                }

                RecalculateDistToFishingRod();
            }
            else
                _cachedTransform.position = Vector3.zero;     
        }

        private void RecalculateDistToFishingRod()
        {
            // When the held item is not a rod, the distance is set to 1000.
            var fishingRodController = _pvc.PlayerEquipmentController.GetCurrentItemController() as RodItemController;

            if (fishingRodController != null)
                SqrDistToFishingRod = (fishingRodController.PrevInWaterPos - _cachedTransform.position).sqrMagnitude;
            else
                SqrDistToFishingRod = 1000f;
        }

        private void RecalculateMovement()
        {
            _startPoint = _cachedTransform.position;
            CalculateTargetPoint(Vector3.zero);

            if (!IsAcceptableDepth(_targetPoint))
                CalculateTargetPoint(GetNewDirection(_travelDirection));

            _interPoint = 0f;
            _travelTime = 0f;
            // Duration follows from length and speed: a 6-unit leg takes 4 seconds.
            _travelTimeFull = _travelRange/_travelSpeed;
            _cachedTransform.forward = _travelDirection;
        }

        private void CalculateTargetPoint(Vector3 direction)
        {
            if (direction == Vector3.zero)
            {
                // Random x and z with y at 0 keep legs horizontal, and normalizing leaves the
                // length to the range alone.
                var randomDir = new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f));
                direction = randomDir.normalized;
            }

            _travelDirection = direction;
            var travelRay = new Ray(_startPoint, direction);
            _travelRange = Random.Range(5f, 10f);

            RaycastHit hit;
            if (Physics.Raycast(travelRay, out hit, _travelRange))
                _travelRange = (hit.point - _startPoint).magnitude - 0.2f;

            _targetPoint = _startPoint + direction * _travelRange;
        }

        private bool IsAcceptableDepth(Vector3 pos)
        {
            var travelRay = new Ray(pos, Vector3.down);

            RaycastHit hit;
            if (Physics.Raycast(travelRay, out hit, 1.5f)) //выясняем не сразу ли под поверхностью дно
                return false;

            return true;
        }

        private Vector3 GetNewDirection(Vector3 currDir)
        {
            // Negating x and z points the fish back the way it came.
            currDir.x = -currDir.x;
            currDir.z = -currDir.z;
            return currDir;
        }

        private void OnDeath()
        {
            GetComponent<Animation>().Stop();
            var fishRot = _cachedTransform.localEulerAngles;
            fishRot.z = 90f;
            _cachedTransform.localEulerAngles = fishRot;

            // The fish object itself becomes the pickup, holding one raw_sea_bream and registered
            // with the world object pool.
            var worldItem = gameObject.AddComponent<WorldItem>();
            worldItem.Init(_pvc.GameManager, ItemHolderFactory.GetItem("raw_sea_bream", 1));
            WorldObjectsPool.AddWorldItem(worldItem, -1);

            // From here on, Update returns at once.
            IsDead = true;
        }

        /// <summary>
        /// While busy, a fresh leg starts from the new position instead of interpolating from the
        /// old start.
        /// </summary>
        public void SetPosition(Vector3 fishPos)
        {
            transform.position = fishPos;

            if(_isBusy)
                RecalculateMovement();
        }
    }
}
