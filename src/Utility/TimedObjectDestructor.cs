/*
 * Destroys its game object m_TimeOut seconds after Awake, first detaching its children when
 * m_DetachChildren is set so they outlive it.
 */
using UnityEngine;

namespace Assets.Scripts.Utility
{
    public class TimedObjectDestructor : MonoBehaviour
    {
        private void Awake()
        {
            // The string must match DestroyNow's name.
            Invoke("DestroyNow", m_TimeOut);
        }


        private void DestroyNow()
        {
            if (m_DetachChildren)
            {
                transform.DetachChildren();
            }
            DestroyObject(gameObject);
        }


        [SerializeField] private bool m_DetachChildren;
        [SerializeField] private float m_TimeOut = 1f;
    }
}
