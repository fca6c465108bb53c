/*
 * Produces a one-dimensional bob offset for a caller to apply, such as a camera dip. DoBobCycle
 * must be run as a coroutine, and callers read the current value through Offset while it runs.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Utility
{
    [System.Serializable]
    public class LerpControlledBob
    {
        public float BobDuration;
        public float BobAmount;

        private float m_Offset;

        public float Offset()
        {
            return m_Offset;
        }

        public IEnumerator DoBobCycle()
        {
            // make the camera move down slightly
            float t = 0f;
            // Each phase lasts BobDuration seconds of accumulated deltaTime and advances once per
            // fixed update. With a BobDuration of zero, both loops are skipped.
            while (t < BobDuration)
            {
                m_Offset = Mathf.Lerp(0f, BobAmount, t/BobDuration);
                t += Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }

            // make it move back to neutral
            t = 0f;
            while (t < BobDuration)
            {
                m_Offset = Mathf.Lerp(BobAmount, 0f, t/BobDuration);
                t += Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }
            // The last loop step stops before t/BobDuration reaches 1, so the offset is set
            // exactly to zero here.
            m_Offset = 0f;
        }
    }
}
