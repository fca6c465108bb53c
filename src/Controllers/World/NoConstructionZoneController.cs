/*
 * Hides this object's mesh on Awake by disabling its MeshRenderer, if it has one.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
    public class NoConstructionZoneController : MonoBehaviour
    {

        private void Awake()
        {
            var obj = GetComponent<MeshRenderer>();
            if (obj != null)
                obj.enabled = false;
        }
    }
}
