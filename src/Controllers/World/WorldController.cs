/*
 * Creates the world's time, sky, weather and ambient sound controllers as components on this
 * object, initializing each with the GameManager in that order, then drives them all from one
 * Update. They update only after Init has finished. Each frame they update in the same order with
 * the same delta time, so the game clock advances before the others update.
 */
using Assets.Scripts.Controllers.World.Wheather;
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
    public class WorldController : MonoBehaviour
    {
        public SkyTimeChangeController SkyTimeChangeController { get; private set; }
        public WeatherManager WeatherManager { get; private set; }
        public GameTimeController GameTimeController { get; private set; }
        public WorldAmbientSoundsManager AmbientSoundManager { get; private set; }

        private GameManager _gameManager;
        private bool _initialized = false;

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;

            GameTimeController = gameObject.AddComponent<GameTimeController>();
            GameTimeController.Initialize(_gameManager);

            SkyTimeChangeController = gameObject.AddComponent<SkyTimeChangeController>();
            SkyTimeChangeController.Init(_gameManager);

            WeatherManager = gameObject.AddComponent<WeatherManager>();
            WeatherManager.Init(_gameManager);

            AmbientSoundManager = gameObject.AddComponent<WorldAmbientSoundsManager>();
            AmbientSoundManager.Initialize(_gameManager);
            _initialized = true;
        }

        private void Update()
        {
            if (!_initialized) return;
            var dTime = Time.deltaTime;
            GameTimeController.ManualUpdate(dTime);
            SkyTimeChangeController.ManualUpdate(dTime);
            WeatherManager.ManualUpdate(dTime);
            AmbientSoundManager.ManualUpdate(dTime);
        }
    }
}
