using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
    /// <summary>
    /// Sets the sky's hour from the game clock each frame. SkyboxCamera is the scene's sky camera,
    /// which the player's view turns; it stays null when the scene has none.
    /// </summary>
    public class SkyTimeChangeController : MonoBehaviour
    {
        public GameObject SkyboxCamera;

        private TOD_Sky _sky;
        private GameTimeController _gameTimeController;

        public void Init(GameManager gameManager)
        {
            // GameTimeController sits on the same GameObject and is added before this component.
            _gameTimeController = GetComponent<GameTimeController>();
            _sky = FindObjectOfType<TOD_Sky>();
        }

        public void ManualUpdate(float deltaTime)
        {
            // The cycle fraction 0 to 1 maps to 24 hours: 0.375 is 09:00.
            if (_sky != null)
                _sky.Cycle.Hour = _gameTimeController.GetDayNightCycleSmoothPercent() * 24f;
        }
    }
}
