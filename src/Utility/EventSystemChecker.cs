/*
 * Creates an EventSystem object with a StandaloneInputModule in Awake when the scene has none.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Utility
{
    public class EventSystemChecker : MonoBehaviour
    {
        private void Awake()
        {
            if (!FindObjectOfType<EventSystem>())
            {
                GameObject go = new GameObject("EventSystem");
                go.AddComponent<EventSystem>();
                // forceModuleActive keeps the standalone module active even when it would not
                // otherwise be chosen.
                go.AddComponent<StandaloneInputModule>().forceModuleActive = true;
            }
        }
    }
}
