/*
 * Keeps this object at a fixed world offset from a target each frame.
 */
using UnityEngine;

namespace Assets.Scripts.Utility
{
    public class FollowTarget : MonoBehaviour
    {
        public Transform target;
        public Vector3 offset = new Vector3(0f, 7.5f, 0f);

        /// <summary>
        /// LateUpdate runs after the Update calls, so it uses the target's position for this frame.
        /// The target must be assigned.
        /// </summary>
        void LateUpdate()
        {
            transform.position = target.position + offset;
        }
    }
}
