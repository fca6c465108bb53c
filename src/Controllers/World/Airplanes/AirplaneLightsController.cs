/*
 * Switches an airplane's light groups between day and night modes and advances their blinking each
 * frame. Any of the three groups may be left unassigned; each is null-checked before use.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Airplanes
{
    public class AirplaneLightsController : MonoBehaviour
    {
        public AirplaneLightGroupController DayLights;
        public AirplaneLightGroupController NightLights;
        public AirplaneLightGroupController NightLights2;

        private bool _nightMode;

        public void SetMode(bool night)
        {
            // Day lights are turned on in both modes, while both night groups follow the mode
            // flag.
            _nightMode = night;

            if (DayLights != null)
                DayLights.ActivateGroup(true);

            if (NightLights != null)
                NightLights.ActivateGroup(_nightMode);

            if (NightLights2 != null)
                NightLights2.ActivateGroup(_nightMode);

        }

        void Update()
        {
            float time = Time.deltaTime;
            // Day lights blink in both modes; the night groups are only advanced at night, so by
            // day they stay as SetMode left them, switched off.
            if (_nightMode)
            {
                if (DayLights != null)
                    DayLights.UpdateGroup(time);

                if (NightLights != null)
                    NightLights.UpdateGroup(time);

                if (NightLights2 != null)
                    NightLights2.UpdateGroup(time);
            }
            else
            {
                if (DayLights != null)
                    DayLights.UpdateGroup(time);
            }
        }
    }
}
