// Stand-in for DOTween's tween manager (DG.Tweening): tweens advance on the engine's frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenRunner runner;

        internal static T Play<T>(T tween) where T : Tween
        {
            if (runner == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenRunner>();
            }
            tweens.Add(tween);
            return tween;
        }

        /// <summary>Stops the target's tweens without completing them; returns how many were stopped.</summary>
        internal static int Kill(object target)
        {
            return tweens.RemoveAll(t => ReferenceEquals(t.target, target));
        }

        internal static void Step(float dt)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (!tweens.Contains(tween)) continue;
                if (tween.target is Object o && o == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                if (tween.Advance(dt)) tweens.Remove(tween);
            }
        }
    }

    /// <summary>The hidden behaviour whose Update drives every live tween.</summary>
    public class DOTweenRunner : MonoBehaviour
    {
        void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }
}
