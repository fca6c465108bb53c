/*
 * Static helpers over DOTween. Each DoMove and DoRotete call starts one tween on a transform or
 * rigidbody with an optional start delay, and calls the listener, if any, when the tween
 * completes. ClearTweens kills the tweens on a target. GetTweenDuration scales a full duration by
 * how much of a path remains.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Utility
{
    public class TweenManager
    {
        public delegate void OnMoveComplete();

        public static void DoMove(Transform transform, Vector3 endValue, float duration, OnMoveComplete listener = null, float delay = 0f)
        {
            transform.DOMove(endValue, duration).OnComplete(() =>
            {
                // The listener is checked for null when the tween completes.
                if (listener != null)
                    listener();
            }).SetDelay(delay);
        }

        public static void DoMove(Rigidbody rigidbody, Vector3 endValue, float duration, OnMoveComplete listener = null, float delay = 0f)
        {
            rigidbody.DOMove(endValue, duration).OnComplete(() =>
            {
                if (listener != null)
                    listener();
            }).SetDelay(delay);
        }

        public static void DoRotete(Transform transform, Vector3 endValue, float duration, OnMoveComplete listener = null, float delay = 0f)
        {
            transform.DORotate(endValue, duration).OnComplete(() =>
            {
                if (listener != null)
                    listener();
            }).SetDelay(delay);
        }

        public static void DoRotete(Rigidbody rigidbody, Vector3 endValue, float duration, OnMoveComplete listener = null, float delay = 0f)
        {
            rigidbody.DORotate(endValue, duration).OnComplete(() =>
            {
                if (listener != null)
                    listener();
            }).SetDelay(delay);
        }

        public static float GetTweenDuration(float maxDuration, Vector3 startPosition, Vector3 endPosition, Vector3 currentPosition)
        {
            var wholeWay = (startPosition - endPosition).magnitude;

            // A path shorter than 0.01 counts as already finished.
            if (wholeWay < 0.01)
                return 0f;

            // Remaining distance over total: with a 10-unit path, 4 units left and maxDuration 5,
            // the result is 2; a current position off the line can push the share above 1.
            var currentProgress = ((currentPosition - endPosition).magnitude) / wholeWay;

            return currentProgress * maxDuration;
        }

        public static void ClearTweens(Transform transform)
        {
            transform.DOKill();
        }

        public static void ClearTweens(Rigidbody rigidbody)
        {
            rigidbody.DOKill();
        }
    }
}
