/*
 * Defines the waypoint data placed in a scene and the component that travels between waypoints. A
 * WayPoint stores how it is reached, by speed or by time, plus a delay, a target rotation, a
 * completion action and the next point. Its Init must run before CachedTransform is read.
 * MovingObject keeps one MoveProperties describing its current leg and passes it to the level's
 * WayPointController, which carries out the move. StopMoving kills its tweens, and
 * SetArriveWayPoint notifies any listener of an arrival.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.MovementObjects;
using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.Models.MovementObjects
{
    public class WayPoint : MonoBehaviour
    {
        public enum MoveType { Speed, Time }

        public MoveType MovingType;
        /// <summary>
        /// Holds units per second for Speed, or the leg's duration in seconds for Time, as
        /// MoveProperties reads it.
        /// </summary>
        public float MoveValue;

        public WayPoint NextPoint;

        public Assets.Scripts.Controllers.WayPointController.WayPointCompleteAction CompleteAction;

        public float Delay;

        public Vector3 RotateTo;
        public float RotateTime = 1f;

        public Transform CachedTransform { get; private set; }

        public void Init()
        {
            CachedTransform = transform;
        }
    }

    public class MovingObject : MonoBehaviour, IInitializable
    {
        public delegate void ArriveWayPoint(WayPoint wayPoint);

        public WayPoint[] LinkedWayPoints;

        public ArriveWayPoint OnArriveWayPoint;

        private WayPointController _wayPointController;
        private MoveProperties _moveProperties;

        public Transform CachedTransform { get; private set; }
        public Rigidbody CachedRigidbody { get; private set; }

        public void Init(GameManager gameManager)
        {
            _wayPointController = gameManager.LevelManager.WayPointController;
            _moveProperties = new MoveProperties(this);

            CachedTransform = transform;
            CachedRigidbody = GetComponent<Rigidbody>();

            // With no linked waypoints, MoveToPoint stays null and StartMoving does nothing until
            // MoveTo is called.
            if (LinkedWayPoints.Length > 0)
                _moveProperties.SetData(LinkedWayPoints[0], CachedTransform.position);
        }

        public void MoveTo(WayPoint wayPoint)
        {
            // The current position becomes the leg start, so Time-based remaining time is measured
            // from here.
            _moveProperties.SetData(wayPoint, CachedTransform.position);
            _wayPointController.MoveTo(_moveProperties, 0f);
        }

        public void StartMoving()
        {
            if (_moveProperties.MoveToPoint != null)
                _wayPointController.MoveTo(_moveProperties, 0f);
        }

        public void StopMoving()
        {
            TweenManager.ClearTweens(CachedTransform);

            // Rigidbody tweens are cleared as well, when a Rigidbody is attached.
            if (CachedRigidbody != null)
                TweenManager.ClearTweens(CachedRigidbody);
        }

        public void SetArriveWayPoint(WayPoint wayPoint)
        {
            if (OnArriveWayPoint != null)
                OnArriveWayPoint.Invoke(wayPoint);
        }
    }
}
