/*
 * Blinks a group of light objects by toggling each one's active state every SwitchTime seconds,
 * using delta times passed in by a caller, or forces them all on or off.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Airplanes
{
    public class AirplaneLightGroupController : MonoBehaviour
    {
        public List<GameObject> Lights;
        public float SwitchTime;
        private float _currentTime = 0;

        public void UpdateGroup(float deltaTime)
        {
            // The timer starts at 0, so the first update toggles at once; with SwitchTime 0.5 the
            // lights then flip every half second.
            _currentTime -= deltaTime;
            if (_currentTime <= 0)
            {
                _currentTime = SwitchTime;
                foreach (var light in Lights)
                {
                    light.SetActive(!light.activeSelf);
                }
            }
        }

        public void ActivateGroup(bool enable)
        {
            foreach (var light in Lights)
            {
                light.SetActive(enable);
            }
        }
        
    }
}
