// Stand-in for DOTween's Tween, Tweener and TweenCallback (DG.Tweening).
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>A tween waits its delay, then runs loops of its duration; apply(t) sets the target's value for t in 0..1.</summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal float elapsed;
        internal int loopsDone;
        internal bool started;
        internal TweenCallback onComplete;
        internal Action start;
        internal Action<float> apply;

        /// <summary>Advances by dt; returns true when the tween has finished.</summary>
        internal bool Advance(float dt)
        {
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f) return false;
                dt = -delay;
                delay = 0f;
            }
            if (!started)
            {
                started = true;
                start?.Invoke();
            }
            elapsed += dt;
            while (duration <= 0f || elapsed >= duration)
            {
                apply(1f);
                loopsDone++;
                if (loops >= 0 && loopsDone >= loops)
                {
                    onComplete?.Invoke();
                    return true;
                }
                if (duration <= 0f) return false;
                elapsed -= duration;
            }
            apply(elapsed / duration);
            return false;
        }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>-1 repeats forever; each loop restarts from the start value.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }
    }
}
