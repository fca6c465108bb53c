// Stand-in for DOTween's shortcut extensions on Transform and Rigidbody (DG.Tweening).
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Make(object target, float duration, System.Action start, System.Action<float> apply)
        {
            return DOTween.Play(new Tweener { target = target, duration = duration, start = start, apply = apply });
        }

        static Tweener Move(object target, Transform transform, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            // Moves at an even rate, unlike DOTween, whose default ease is OutQuad.
            return Make(target, duration, () => from = transform.position,
                t => transform.position = t >= 1f ? endValue : Vector3.Lerp(from, endValue, t));
        }

        static Tweener Rotate(object target, Transform transform, Vector3 endValue, float duration)
        {
            Quaternion from = Quaternion.identity;
            Quaternion to = Quaternion.Euler(endValue);
            return Make(target, duration, () => from = transform.rotation,
                t => transform.rotation = t >= 1f ? to : Quaternion.Slerp(from, to, t));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Move(target, target, endValue, duration);
        }

        public static Tweener DOMove(this Rigidbody target, Vector3 endValue, float duration)
        {
            // Sets the transform's position directly, unlike DOTween, which moves a Rigidbody
            // through MovePosition.
            return Move(target, target.transform, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return Rotate(target, target, endValue, duration);
        }

        public static Tweener DORotate(this Rigidbody target, Vector3 endValue, float duration)
        {
            return Rotate(target, target.transform, endValue, duration);
        }

        /// <summary>Shakes the scale by punch, vibrato times, fading out, and ends on the start scale.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 from = Vector3.one;
            // The elasticity argument is ignored here, unlike DOTween, where it sets how far the
            // scale swings back past its start.
            return Make(target, duration, () => from = target.localScale,
                t => target.localScale = t >= 1f ? from : from + punch * (Mathf.Sin(t * Mathf.PI * Mathf.Max(1, vibrato)) * (1f - t)));
        }

        public static int DOKill(this Transform target)
        {
            return DOTween.Kill(target);
        }

        public static int DOKill(this Rigidbody target)
        {
            return DOTween.Kill(target);
        }
    }
}
