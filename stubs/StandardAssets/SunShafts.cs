// Stand-in for Unity Standard Assets' SunShafts image effect (UnityStandardAssets.ImageEffects): keeps its sun transform, draws nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class SunShafts : MonoBehaviour
    {
        public Transform sunTransform;
    }
}
