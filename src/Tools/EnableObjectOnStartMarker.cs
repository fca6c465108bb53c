/*
 * Empty tag component marking child objects that EnablerObjectsOnStart activates at start.
 */
using UnityEngine;

namespace Assets.Scripts.Tools
{
    public class EnableObjectOnStartMarker : MonoBehaviour
    {
        
    }    
}
