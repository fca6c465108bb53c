/*
 * Drives objects along chains of waypoints with tweens. Init initialises every WayPoint in the
 * scene and then every MovingObject with the game manager. MoveTo starts a tween toward the target
 * point, and its completion callback OnMoveComplete chooses what happens at that point: go on at
 * once, wait the point's Delay, or rotate first. Each branch ends in MoveToNextWayPointIfExist,
 * which moves the shared MoveProperties on to the point's NextPoint and calls MoveTo again, so a
 * route runs as a chain of callbacks until a point has no successor.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.MovementObjects;
using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class WayPointController : MonoBehaviour, IInitializable
    {
        private List<WayPoint> _wayPoints;

        public void Init(GameManager gameManager)
        {
            _wayPoints = new List<WayPoint>(FindObjectsOfType<WayPoint>());
            foreach (WayPoint wayPoint in _wayPoints)
            {
                wayPoint.Init();
            }

            MovingObject[] movingObjects = FindObjectsOfType<MovingObject>();
            foreach (MovingObject movingObject in movingObjects)
            {
                movingObject.Init(gameManager);
            }
        }

        /// <summary>
        /// What a moving object does on reaching a waypoint. OnMoveComplete reads it from the
        /// point's CompleteAction.
        /// </summary>
        public enum WayPointCompleteAction
        {
            None,
            Wait,
            Rotate
        }

        /// <summary>
        /// When the object has a rigidbody, the rigidbody is tweened in place of its transform.
        /// Existing tweens on that target are cleared first so only the new move runs. The duration
        /// comes from GetRemainTime, and delay postpones the start, which is how a Wait point's
        /// pause is applied.
        /// </summary>
        public void MoveTo(MoveProperties moveProperties, float delay = 0)
        {
            if (moveProperties.MovingObject.CachedRigidbody != null)
            {
                TweenManager.ClearTweens(moveProperties.MovingObject.CachedRigidbody);
                TweenManager.DoMove(moveProperties.MovingObject.CachedRigidbody,
                    moveProperties.MoveToPoint.CachedTransform.position, moveProperties.GetRemainTime(),
                    () => OnMoveComplete(moveProperties), delay);
            }
            else
            {
                TweenManager.ClearTweens(moveProperties.MovingObject.CachedTransform);
                TweenManager.DoMove(moveProperties.MovingObject.CachedTransform,
                    moveProperties.MoveToPoint.CachedTransform.position, moveProperties.GetRemainTime(),
                    () => OnMoveComplete(moveProperties), delay);
            }
        }

        private void OnMoveComplete(MoveProperties moveProperties)
        {
            switch (moveProperties.MoveToPoint.CompleteAction)
            {
                case WayPointCompleteAction.None:
                {
                    MoveToNextWayPointIfExist(moveProperties);
                    break;
                }
                case WayPointCompleteAction.Wait:
                {
                    MoveToNextWayPointIfExist(moveProperties, moveProperties.MoveToPoint.Delay);
                    break;
                }
                case WayPointCompleteAction.Rotate:
                {
                    RotateObjectAndMoveToNextPointIfExist(moveProperties);
                    break;
                }
            }
        }

        /// <summary>
        /// The arrival is recorded first. Then MoveProperties is pointed at NextPoint, with the
        /// current position as the new start. If NextPoint was null, the chain ends here and the
        /// object stays at the point it reached.
        /// </summary>
        private void MoveToNextWayPointIfExist(MoveProperties moveProperties, float delay = 0)
        {
            moveProperties.MovingObject.SetArriveWayPoint(moveProperties.MoveToPoint);
            moveProperties.SetData(moveProperties.MoveToPoint.NextPoint,
                moveProperties.MovingObject.CachedTransform.position);
            if (moveProperties.MoveToPoint != null)
                MoveTo(moveProperties, delay);
        }

        /// <summary>
        /// The rotation runs to RotateTo over RotateTime with no delay. Only its completion
        /// callback moves on, so travel resumes after the turn, not during it.
        /// </summary>
        void RotateObjectAndMoveToNextPointIfExist(MoveProperties moveProperties)
        {
            if (moveProperties.MovingObject.CachedRigidbody != null)
                TweenManager.DoRotete(moveProperties.MovingObject.CachedRigidbody, moveProperties.MoveToPoint.RotateTo,
                    moveProperties.MoveToPoint.RotateTime, () => MoveToNextWayPointIfExist(moveProperties), 0);
            else
                TweenManager.DoRotete(moveProperties.MovingObject.CachedTransform, moveProperties.MoveToPoint.RotateTo,
                    moveProperties.MoveToPoint.RotateTime, () => MoveToNextWayPointIfExist(moveProperties), 0);
        }
    }
}
