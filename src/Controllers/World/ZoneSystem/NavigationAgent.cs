/*
 * Moves one character with a NavMeshAgent between random points of a navigation zone or toward the
 * player, and reports progress to behaviour code. Initialize must run before anything else; the
 * predator overload also records the player and lifeform, which GoToTarget needs for any target
 * other than Waypoint or GoBack. SetMoveSpeed must give a positive speed before GoToTarget has any
 * effect, and each GoToTarget restarts the stuck check that CheckIsStuck advances once per call.
 */
using Assets.Scripts.Controllers.Characters;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World.ZoneSystem.ZoneApi;
using UnityEngine;
using UnityEngine.AI;

namespace Assets.Scripts.Controllers.World.ZoneSystem
{
    public class NavigationAgent : MonoBehaviour
    {
        #region Fields

        private NavigationZoneApi _zone;

        private Transform _controlledTransform;

        private Vector3 _targetPoint;

        private bool _debugMode;

        private bool _isInited;

        private PlayerViewController _player;

        private PredatorAnimal _lifeForm;

        private NavMeshAgent _navMeshAgent;

        private float _lastStuckCheckTime;

        private Vector3 _lastCheckedPosition;

        private float _moveThreshold;

        public bool NeedMove { get; set; }

        public bool Chase { get; set; }

        public Vector3 MoveDirection { get; set; }

        #endregion

        #region Initialize and Update

        public void Initialize(NavigationZoneApi navZone, Transform transform)
        {
            _controlledTransform = transform;
            _zone = navZone;
            // The start point is a random zone point and the transform is placed on it, so a fresh
            // agent begins already standing on its target.
            _targetPoint = _zone.GetRandomPointOnNavMeshVector3();
            _controlledTransform.position = _targetPoint;
            _navMeshAgent = GetComponent<NavMeshAgent>();
            _navMeshAgent.updateRotation = true;
            _isInited = true;
        }

        public void Initialize(PredatorAnimal predator)
        {
            _lifeForm = predator;
            _player = predator.Player;
            _controlledTransform = transform;
            _zone = predator.Habitat.ZoneApi;
            _targetPoint = _zone.GetRandomPointOnNavMeshVector3();
            _controlledTransform.position = _targetPoint;
            _navMeshAgent = GetComponent<NavMeshAgent>();
            _navMeshAgent.updateRotation = true;
            _isInited = true;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Squared distance to the current target point, so callers compare against squared values:
        /// 4 means 2 units.
        /// </summary>
        public float GetRemainingDistance()
        {
            return (_controlledTransform.position - _targetPoint).sqrMagnitude;
        }

        /// <summary>
        /// Meant to run every frame: it accumulates deltaTime and, once 3 seconds have built up,
        /// compares the squared movement since the last sample with _moveThreshold. At speed 3 the
        /// threshold is 6, so moving less than about 2.45 units in that window reports stuck; a
        /// stuck result keeps the old sample position, so the next window measures from the same
        /// point.
        /// </summary>
        public bool CheckIsStuck()
        {
            if (_lastStuckCheckTime >= 3f)
            {
                _lastStuckCheckTime = 0f;
                var pos = _controlledTransform.position;
                var distance = (pos - _lastCheckedPosition).sqrMagnitude;
                if (distance < _moveThreshold)
                    return true;
                _lastCheckedPosition = pos;
            }
            else
                _lastStuckCheckTime += Time.deltaTime;
            return false;
        }

        public void SetMoveSpeed(float speed)
        {
            // A disabled agent ignores the call entirely, including the update to the stuck
            // threshold.
            if (_navMeshAgent.enabled)
            {
                // The threshold tracks speed; zero speed gives zero threshold, and since a squared
                // distance is never below zero, a stopped agent never reports stuck.
                _moveThreshold = speed * 2;
                _navMeshAgent.speed = speed;
                if (speed > 0f)
                    _navMeshAgent.isStopped = false;
                else
                    _navMeshAgent.isStopped = true;
            }
        }

        public void GoToTarget(PathTarget target)
        {
            // With zero speed no new target is chosen, which is why the moving states set speed
            // before calling this.
            if (_navMeshAgent.speed > 0f)
            {
                _lastStuckCheckTime = 0f;
                _lastCheckedPosition = _controlledTransform.position;
                if (target == PathTarget.GoBack || target == PathTarget.Waypoint)
                    _targetPoint = _zone.GetRandomPointOnNavMeshVector3();
                else
                {
                    // Within 5 units (squared 25) the predator chases the player directly. Farther
                    // away it heads for the player's car when one is set, using the terrain height
                    // at that spot, or else for the player's position.
                    if (_lifeForm.SqrDistanceToPlayer <= 25f)
                    {
                        Chase = true;
                        _targetPoint = _player.CachedTransform.position;
                        NeedMove = true;
                    }
                    else
                    {
                        Chase = false;
                        if (_player.WorldInteractionController.CarController != null)
                        {
                            var pos = _player.WorldInteractionController.CarController.transform.position;
                            pos.y = Terrain.activeTerrain.SampleHeight(pos);
                            _targetPoint = pos;
                        }
                        else
                            _targetPoint = _player.CachedTransform.position;
                    }
                }
                // Turning the agent off and back on restarts it before the new destination is
                // applied.
                _navMeshAgent.enabled = false;
                _navMeshAgent.enabled = true;
                _navMeshAgent.SetDestination(_targetPoint);
            }
        }

        #endregion
    }
}
