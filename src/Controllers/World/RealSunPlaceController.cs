/*
 * Keeps this object 10000 units from the player, on the side opposite the direction SunTransform
 * faces, and updates that position every frame. Update does nothing until Initialize has cached
 * the player transform.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
    public class RealSunPlaceController : MonoBehaviour
    {
        public Transform SunTransform;
        public Transform MoonTransform;
        private GameManager _gameManager;
        private Transform _playerTransform;
        private Transform _cachedTransform;
        private Vector3 _vecToInverse;
        private bool _initialized;

        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
            _playerTransform = _gameManager.LevelManager.Player.CachedTransform;
            _cachedTransform = transform;
            _initialized = true;
        }

        private void Update()
        {
            if (!_initialized) return;

            // Following the player keeps the distance the same however far the player travels.
            _cachedTransform.position = _playerTransform.position + SunTransform.forward * -1 * 10000;
        }

    }
}
