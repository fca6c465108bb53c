/*
 * Switches a water volume between two water meshes, and between an above-surface and an underwater
 * look, as the player passes through its trigger. SetWaterQuality picks the mesh; until it runs,
 * _hiQualityWater is false and EnableWaterMesh uses the old mesh. Entering or leaving the trigger
 * with the player body toggles the head's water mode. A head collider, real or dummy, hides or
 * restores the surface and switches the camera effects between underwater and normal.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
    public class WaterVolumeController : MonoBehaviour
    {
        public MeshRenderer WaterMeshHiQuality;
        public MeshRenderer WaterMeshOld;
        public AQUAS_Reflection ReflectionScript;

        private GameManager _gameManager;
        private PlayerViewController _player;
        private bool _hiQualityWater;
        private bool _enableReflections;

        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
            _player = gameManager.LevelManager.Player;
        }

        /// <summary>
        /// 0 selects the old mesh and any other value the high-quality one, and exactly one of the
        /// two meshes stays active. The reflection component is turned off in both cases.
        /// </summary>
        public void SetWaterQuality(int waterQuality)
        {
            if (waterQuality == 0)
                _hiQualityWater = false;
            else
                _hiQualityWater = true;
            WaterMeshOld.gameObject.SetActive(!_hiQualityWater);
            WaterMeshHiQuality.gameObject.SetActive(_hiQualityWater);
            ReflectionScript.enabled = false;
            WaterMeshHiQuality.material.SetFloat("_EnableReflections", _enableReflections ? 0.6f : 0);
        }

        private void OnTriggerEnter(Collider otherCollider)
        {
            PlayerViewController player = otherCollider.GetComponent<PlayerViewController>();
            if (player != null)
            {
                player.GetComponentInChildren<PlayerHeadObject>().InWaterMode(true);
            }

            // A dummy head forwards to its PlayerRealHead, so both kinds of collider reach the
            // same real head and camera controller. Because of the else, a collider with a dummy
            // head is never also handled as a real head.
            var dummyHead = otherCollider.GetComponent<DummyPlayerHeadObject>();
            if (dummyHead != null)
            {
                EnableWaterMesh(false);
                dummyHead.PlayerRealHead.UnderWater(true);

                dummyHead.PlayerRealHead.Player.PlayerCameraFxController.SetCamerasMode(
                    PlayerCameraMode.Underwater);
            }
            else
            {
                // Reached only when the collider has no dummy head.
                var playerHeadObject = otherCollider.GetComponent<PlayerHeadObject>();
                if (playerHeadObject != null)
                {
                    EnableWaterMesh(false);
                    playerHeadObject.UnderWater(true);

                    playerHeadObject.Player.PlayerCameraFxController.SetCamerasMode(PlayerCameraMode.Underwater);
                }
            }
        }

        private void OnTriggerExit(Collider otherCollider)
        {
            PlayerViewController player = otherCollider.GetComponent<PlayerViewController>();
            if (player != null)
            {
                player.GetComponentInChildren<PlayerHeadObject>().InWaterMode(false);
            }

            // Mirrors OnTriggerEnter: the dummy head is checked first and a real head only
            // otherwise, and each restores the surface and the normal camera mode.
            var dummyPlayerHeadObject = otherCollider.GetComponent<DummyPlayerHeadObject>();
            if (dummyPlayerHeadObject != null)
            {
                EnableWaterMesh(true);
                dummyPlayerHeadObject.PlayerRealHead.UnderWater(false);
                dummyPlayerHeadObject.PlayerRealHead.Player.PlayerCameraFxController.SetCamerasMode(
                    PlayerCameraMode.Normal);
            }
            else
            {
                var playerHeadObject = otherCollider.GetComponent<PlayerHeadObject>();
                if (playerHeadObject != null)
                {
                    EnableWaterMesh(true);
                    playerHeadObject.UnderWater(false);
                    playerHeadObject.Player.PlayerCameraFxController.SetCamerasMode(PlayerCameraMode.Normal);
                }
            }
        }

        /// <summary>
        /// For the high-quality mesh, false flips it 180 degrees about z, sets render queue index
        /// -1 and density 0.25, and raises it 0.3 units. True sets z to 0, queue 2800 and density
        /// 1.05, and lowers it 0.3. The height change is relative, so calls must alternate: two
        /// false calls in a row leave the mesh 0.6 units high. The old mesh is only shown or
        /// hidden.
        /// </summary>
        private void EnableWaterMesh(bool enableMesh)
        {
            if (_hiQualityWater)
            {
                Vector3 localEulerAngles = WaterMeshHiQuality.gameObject.transform.localEulerAngles;
                var editor = WaterMeshHiQuality.gameObject.GetComponent<RenderQueueWaterEditor>();
                if (enableMesh)
                {
                    localEulerAngles.z = 0;
                    editor.renderQueueIndex = 2800;
                    WaterMeshHiQuality.material.SetFloat("Density", 1.05f);
                    Vector3 localPosition = WaterMeshHiQuality.gameObject.transform.localPosition;
                    localPosition.y -= 0.3f;
                    WaterMeshHiQuality.gameObject.transform.localPosition = localPosition;
                }
                else
                {
                    localEulerAngles.z = 180;
                    editor.renderQueueIndex = -1;
                    WaterMeshHiQuality.material.SetFloat("Density", 0.25f);
                    Vector3 localPosition = WaterMeshHiQuality.gameObject.transform.localPosition;
                    localPosition.y += 0.3f;
                    WaterMeshHiQuality.gameObject.transform.localPosition = localPosition;
                }

                // The rotation is edited on a copy of the angles, so it takes effect only when
                // written back here.
                WaterMeshHiQuality.gameObject.transform.localEulerAngles = localEulerAngles;
            }
            else
            {
                WaterMeshOld.enabled = enableMesh;
            }
        }

        /// <summary>
        /// Puts the render queue index and density back to their surface values when the volume is
        /// destroyed.
        /// </summary>
        void OnDestroy()
        {
            if (WaterMeshHiQuality != null)
            {
                Vector3 localEulerAngles = WaterMeshHiQuality.gameObject.transform.localEulerAngles;
                var editor = WaterMeshHiQuality.gameObject.GetComponent<RenderQueueWaterEditor>();
                localEulerAngles.z = 0;
                editor.renderQueueIndex = 2800;
                WaterMeshHiQuality.material.SetFloat("Density", 1.05f);
            }
        }
    }
}
