/*
 * Drives the player's two cameras, a main camera and a long-distance camera, together with their
 * fog layers, and plays the camera tilts for death and respawn. The constructor finds the cameras
 * and fog layers among the player's children through PlayerPartMarker. It then builds a normal
 * preset and an underwater preset and selects normal, but it does not apply either one. Settings
 * reach the cameras only when RefreshCamerasSettings runs, through SetCamerasMode or
 * SetMainCameraDrawDistance. Fog colour comes from SetFogColor in the normal preset and is fixed
 * by the preset underwater. The animations run as coroutines on the player, because this class is
 * not a MonoBehaviour.
 */
using System.Collections;
using Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerCameraModes;
using Assets.Scripts.Controllers.Effects;
using UnityEngine;
using Assets.Scripts.Tools;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    public class PlayerCameraFxController 
    {
        /// <summary>
        /// Filled by InitCameras from the child marked MainPlayerCamera; it stays null if no such
        /// marker exists.
        /// </summary>
        public Camera PlayerCamera;
        public Camera PlayerLongDistanceCamera;

        public CameraShaking CameraShaking;
        /// <summary>
        /// Stays null until InitializeScreenEffectsController is called, which the constructor does
        /// not do.
        /// </summary>
        public ScreenEffectsController ScreenEffects { get; private set; }

        private GameManager _gameManager;
        private PlayerViewController _player;
        private CameraFogLayer _mainCameraFog;
        private CameraFogLayer _longDistCameraFog;
        
        private PlayerCameraMode _cameraMode;
        private PlayerCameraModeBase _normalMode;
        private PlayerCameraModeBase _underwaterMode;
        /// <summary>
        /// Always one of the two presets, and read by SetFogColor and RefreshCamerasSettings.
        /// </summary>
        private PlayerCameraModeBase _currentMode;
        
        /// <summary>
        /// Takes the ScreenEffectsController from the player's GameObject and hands it the game
        /// manager, so a player must have been assigned before this call.
        /// </summary>
        public void InitializeScreenEffectsController()
        {
            ScreenEffects = _player.GetComponent<ScreenEffectsController>();
            ScreenEffects.Initialize(_gameManager);
        }

        public PlayerCameraFxController(GameManager gameManager)
        {
            _gameManager = gameManager;
            // The player must already exist on the LevelManager, because every later lookup goes
            // through _player.
            _player = gameManager.LevelManager.Player;
            
            InitCameras();
            InitCameraModes();
            
            CameraShaking = _player.GetComponent<CameraShaking>();
        }

        /// <summary>
        /// Normal shows 0–500 on the main camera and 500–2000 on the long-distance camera, with fog
        /// from 500 × 0.7 = 350 to 500; underwater uses 15 and 30, with fog from 0 so it covers the
        /// whole visible range.
        /// </summary>
        private void InitCameraModes()
        {
            _normalMode = new PlayerCameraModeBase();
            _normalMode.FogColor = UnityEngine.Color.grey;
            _normalMode.IsFogColorControlledFromOutside = true;
            _normalMode.MainDrawDistance = 500;
            _normalMode.FarDrawDistance = 2000;
            _normalMode.DistPercentWhenStartFog = 0.7f;
            _normalMode.CamClearFlags = CameraClearFlags.Depth;
            _normalMode.LongDistCamClearFlags = CameraClearFlags.Nothing;
            _normalMode.BackgroundColor = Color.black;

            _underwaterMode = new PlayerCameraModeBase();
            _underwaterMode.FogColor = new Color(0.1f, 0.3f, 0.4f, 1f);
            _underwaterMode.IsFogColorControlledFromOutside = false;
            _underwaterMode.MainDrawDistance = 15f;
            _underwaterMode.FarDrawDistance = 30;
            _underwaterMode.DistPercentWhenStartFog = 0f;
            _underwaterMode.CamClearFlags = CameraClearFlags.Depth;
            _underwaterMode.LongDistCamClearFlags = CameraClearFlags.Nothing;
            _underwaterMode.BackgroundColor = new Color(0.1f, 0.3f, 0.4f, 1f);

            _currentMode = _normalMode;
        }

        /// <summary>
        /// Scans every PlayerPartMarker under the player; if several carry the same part, the last
        /// one found wins.
        /// </summary>
        private void InitCameras()
        {
            var markers = _player.gameObject.GetComponentsInChildren<PlayerPartMarker>();
            foreach (var marker in markers)
            {
                if (marker.PlayerPart == PlayerPart.MainPlayerCamera)
                {
                    PlayerCamera = marker.GetComponent<Camera>();
                    _mainCameraFog = marker.GetComponent<CameraFogLayer>();
                }
                else if (marker.PlayerPart == PlayerPart.LongDistancePlayerCamera)
                {
                    PlayerLongDistanceCamera = marker.GetComponent<Camera>();
                    _longDistCameraFog = marker.GetComponent<CameraFogLayer>();
                }
            }
        }

        /// <summary>
        /// Ignored while the underwater preset is active. The colour is not stored, so after
        /// switching back to normal the fog keeps the underwater colour until this is called again.
        /// </summary>
        public void SetFogColor(Color fogColor)
        {
            if(_currentMode.IsFogColorControlledFromOutside)
            {
                _mainCameraFog.FogColor = fogColor;
                _longDistCameraFog.FogColor = fogColor;
            }
        }
        /// <summary>
        /// Always edits the normal preset, even underwater, where the refresh reapplies the
        /// underwater values and the new distance waits until Normal is selected. For example, 300
        /// gives fog from 210 to 300 in normal mode.
        /// </summary>
        public void SetMainCameraDrawDistance(float drawDist)
        {
            _normalMode.MainDrawDistance = drawDist;
            RefreshCamerasSettings();
        }

        /// <summary>
        /// Any other enum value leaves the mode and the cameras unchanged.
        /// </summary>
        public void SetCamerasMode(PlayerCameraMode camMode)
        {
            switch(camMode)
            {
                case PlayerCameraMode.Normal:
                    _currentMode = _normalMode;
                    RefreshCamerasSettings();
                    break;
                case PlayerCameraMode.Underwater:
                    _currentMode = _underwaterMode;
                    RefreshCamerasSettings();
                    break;
            }
        }

        /// <summary>
        /// The long-distance camera's near plane is set to the main camera's far plane, so the two
        /// depth ranges meet end to end with no gap or overlap.
        /// </summary>
        private void RefreshCamerasSettings()
        {
            PlayerCamera.farClipPlane = _currentMode.MainDrawDistance;
            PlayerLongDistanceCamera.nearClipPlane = _currentMode.MainDrawDistance;
            PlayerLongDistanceCamera.farClipPlane = _currentMode.FarDrawDistance;
            _mainCameraFog.FogStartDistance = _currentMode.MainDrawDistance * _currentMode.DistPercentWhenStartFog;
            _mainCameraFog.FogEndDistance = _currentMode.MainDrawDistance;
            
            // Fog colour is written only for presets that own it; in normal mode the last
            // SetFogColor value stays.
            if (!_currentMode.IsFogColorControlledFromOutside)
            {                                              
                _mainCameraFog.FogColor = _currentMode.FogColor;
                _longDistCameraFog.FogColor = _currentMode.FogColor;
            }
            
            PlayerCamera.clearFlags = _currentMode.CamClearFlags;
            PlayerLongDistanceCamera.clearFlags = _currentMode.LongDistCamClearFlags;
            PlayerCamera.backgroundColor = _currentMode.BackgroundColor;
            PlayerLongDistanceCamera.backgroundColor = _currentMode.BackgroundColor;
        }

        /// <summary>
        /// The coroutine is hosted on the player's MonoBehaviour, so it stops if that object is
        /// disabled or destroyed.
        /// </summary>
        public void ShowDeathAnimation()
        {
            _player.StartCoroutine(ProcessDeathAnimation());
        }

        public void ShowRespawnAnimation()
        {
            _player.StartCoroutine(ProcessRespawnAnimation());
        }

        /// <summary>
        /// Disables the current equipment, then turns the camera's pitch to -90 over about one
        /// second of frame time. After half a second it opens the dialog named "AfterDeathDialog".
        /// </summary>
        private IEnumerator ProcessDeathAnimation()
        {
            _player.PlayerEquipmentController.DisableCurrentController();
            var camGo = PlayerCamera.transform;
            var camRotStart = camGo.localRotation;
            var tempRot = camGo.localRotation.eulerAngles;
            tempRot.x = -90f;
            Quaternion camRotFinish = Quaternion.Euler(tempRot);
        

            float animTime = 0f;
            while (animTime < 1f)
            {
                // Time is added before the wait and rotation is applied after it. Quaternion.Lerp
                // clamps t to 1, so the last pass lands exactly on the finish rotation even when
                // animTime overshoots.
                animTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
                camGo.localRotation = Quaternion.Lerp(camRotStart, camRotFinish, animTime);
            }

            yield return new WaitForSeconds(0.5f);
        
            _gameManager.DisplayManager.ShowDialogView("AfterDeathDialog", null);
        }

        /// <summary>
        /// Reverses the death tilt by bringing the pitch back to 0, and re-enables the equipment
        /// controller only after a further half second.
        /// </summary>
        private IEnumerator ProcessRespawnAnimation()
        {
            var camGo = PlayerCamera.transform;
            var camRotStart = camGo.localRotation;
            var tempRot = camGo.localRotation.eulerAngles;
            tempRot.x = 0f;
            Quaternion camRotFinish = Quaternion.Euler(tempRot);

            float animTime = 0f;
            while (animTime < 1f)
            {
                animTime += Time.deltaTime; 
                yield return new WaitForEndOfFrame();
                camGo.localRotation = Quaternion.Lerp(camRotStart, camRotFinish, animTime);
            }

            yield return new WaitForSeconds(0.5f);
            _player.PlayerEquipmentController.EnableCurrentController();
        }
    }
}
