using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Wheather
{
    /// <summary>
    /// Runs the queued weather events on the day-cycle fraction each frame and drops each one once
    /// it has stopped. The sky and the rain (its drops emitter's object) are found in the scene.
    /// </summary>
    public class WeatherManager : MonoBehaviour
    {
        public TOD_Sky SkyController;
        public MeshParticleEmitter RainDropsEmitter;
        public ParticleRenderer RainParticleRenderer;
        public GameObject RainObject;

        private readonly List<BaseWeatherEvent> _weatherEvents = new List<BaseWeatherEvent>();
        private GameTimeController _gameTimeController;

        public void Init(GameManager gameManager)
        {
            // GameTimeController sits on the same GameObject and is added before this component.
            _gameTimeController = GetComponent<GameTimeController>();
            SkyController = FindObjectOfType<TOD_Sky>();
            RainDropsEmitter = FindObjectOfType<MeshParticleEmitter>();
            if (RainDropsEmitter != null) RainObject = RainDropsEmitter.gameObject;
        }

        public void AddWeatherEvent(BaseWeatherEvent weatherEvent)
        {
            _weatherEvents.Add(weatherEvent);
        }

        public void ManualUpdate(float deltaTime)
        {
            var dayTimeValue = _gameTimeController.GetDayNightCycleSmoothPercent();
            foreach (var weatherEvent in _weatherEvents)
                weatherEvent.ManualUpdate(dayTimeValue);
            _weatherEvents.RemoveAll(weatherEvent => weatherEvent.Status == WeatherStatus.Stopped);
        }
    }
}
