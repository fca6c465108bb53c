/*
 * Holds the waypoint a moving object is heading to and the position where that leg began, and
 * computes how long the leg still needs. For a Time waypoint, the full duration is scaled by the
 * share of the path still left. For a Speed waypoint, the remaining distance is divided by the
 * speed; for example, 10 units at 2 per second gives 5 seconds.
 */
using UnityEngine;

namespace Assets.Scripts.Models.MovementObjects
{
    public class MoveProperties
    {
        private Vector3 _startPosition;

        public MoveProperties(MovingObject movingObject)
        {
            MovingObject = movingObject;
        }

        public WayPoint MoveToPoint { get; private set; }
        public MovingObject MovingObject { get; private set; }

        public void SetData(WayPoint moveTo, Vector3 startPosition)
        {
            MoveToPoint = moveTo;
            _startPosition = startPosition;
        }

        public float GetRemainTime()
        {
            if (MoveToPoint.MovingType == WayPoint.MoveType.Time)
                return Utility.TweenManager.GetTweenDuration(MoveToPoint.MoveValue, _startPosition,
                    MoveToPoint.CachedTransform.position, MovingObject.CachedTransform.position);

            // Speeds below 0.01 count as instant arrival rather than dividing by a near-zero
            // value.
            if (MoveToPoint.MoveValue < 0.01f)
                return 0f;
            return (MovingObject.CachedTransform.position - MoveToPoint.CachedTransform.position).magnitude / MoveToPoint.MoveValue;
        }
    }
}
