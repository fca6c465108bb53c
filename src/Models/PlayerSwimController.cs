/*
 * Once initialized, each frame casts a ray straight down from the player camera for up to 8 units.
 * It sets the movement controller's water mode according to whether the first collider hit has a
 * WaterVolumeController. The ray is also drawn in the scene view for half a second.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World;
using UnityEngine;

namespace Assets.Scripts.Models
{
    public class PlayerSwimController : MonoBehaviour
    {
        private PlayerViewController _pvc;
        private bool _initialized;

        public void Initialize(PlayerViewController pvc)
        {
            _pvc = pvc;
            _initialized = true;
        }

        private void Update()
        {
            // Update can run before Initialize supplies the view controller. Returning early
            // avoids dereferencing the unset _pvc.
            if (!_initialized)
                return;
            var ray = new Ray(_pvc.PlayerCameraFxController.PlayerCamera.transform.position, Vector3.down);
            
            Debug.DrawRay(_pvc.PlayerCameraFxController.PlayerCamera.transform.position, Vector3.down, Color.magenta, 0.5f);

            RaycastHit hit;
            // If nothing is hit within 8 units, InWaterMode keeps its previous value rather than
            // being cleared.
            if (Physics.Raycast(ray, out hit, 8f))
            {
                Debug.LogWarning(hit.collider.gameObject.name);
            
                var waterVolume = hit.collider.gameObject.GetComponent<WaterVolumeController>();
                if (waterVolume != null)
                    _pvc.PlayerMovementController.InWaterMode = true;
            
                else
                    _pvc.PlayerMovementController.InWaterMode = false;
            }
        }
    }
}
