// Stand-in for UnityEngine's animation and particle types (engine): values are kept, nothing animates or emits.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        string state;

        public float speed { get; set; } = 1f;

        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        public void SetFloat(string name, float value) => floats[name] = value;
        public void Play(string stateName) => state = stateName;
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public bool Play() => isPlaying = true;
        /// <summary>
        /// Returns true for any name here, where Unity returns false when the Animation has no clip
        /// of that name.
        /// </summary>
        public bool Play(string animation) => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys { get; set; }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        /// <summary>Linear interpolation between the keys (clamped at both ends).</summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            // Unity blends between keys along their tangents as a cubic curve, so values between
            // keys differ from this straight line.
            var k = keys.OrderBy(x => x.time).ToArray();
            if (time <= k[0].time) return k[0].value;
            for (int i = 1; i < k.Length; i++)
                if (time <= k[i].time)
                    return Mathf.Lerp(k[i - 1].value, k[i].value, Mathf.InverseLerp(k[i - 1].time, k[i].time, time));
            return k[k.Length - 1].value;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool enableEmission { get; set; } = true;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Clear() { }
    }

    /// <summary>Legacy particle emitter (removed in Unity 2018); kept while src names it.</summary>
    public class MeshParticleEmitter : Component { }

    /// <summary>Legacy particle renderer (removed in Unity 2018); kept while src names it.</summary>
    public class ParticleRenderer : Renderer { }
}
