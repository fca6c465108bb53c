/*
 * Turns a scene light on and off by activating its GameObject, and IsOn tracks the state so that
 * repeated calls do nothing.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Technics
{
    public class LampController : MonoBehaviour
    {
        public bool IsOn { get; set; }
        public Light LightObject;
        
        private void Awake()
        {
            // Awake forces the light off at start, so IsOn and the object's active state begin in
            // agreement.
            if (LightObject.gameObject.activeSelf)
                LightObject.gameObject.SetActive(false);
            IsOn = false;
        }

        public void LightOn()
        {
            if (IsOn)
                return;
            LightObject.gameObject.SetActive(true);
            IsOn = true;
        }

        public void LightOff()
        {
            if (!IsOn)
                return;
            LightObject.gameObject.SetActive(false);
            IsOn = false;
        }
    }
}
