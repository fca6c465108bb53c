using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
    /// <summary>
    /// Ambient sound of the world. No ambient sound name is known to the code, so it plays nothing.
    /// </summary>
    public class WorldAmbientSoundsManager : MonoBehaviour
    {
        private GameManager _gameManager;

        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
        }

        public void ManualUpdate(float deltaTime)
        {
        }
    }
}
