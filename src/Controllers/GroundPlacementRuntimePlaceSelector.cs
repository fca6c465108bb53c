/*
 * Drives a translucent placement preview for an object being put on the ground, recomputed every
 * frame from where the main camera looks. Init must run first: it caches the transform, takes the
 * material of the first child renderer and sets the colours. Until then Update does nothing. Each
 * frame, three short raycasts from around the screen centre give a surface normal, which decides
 * whether the slope is acceptable. The object is then positioned, optionally snapped to a 0.2-unit
 * grid on construction objects, and tilted to the surface with the stored yaw. Callers steer it
 * through RotateTemplate and SetGridMode and read the verdict through CanPlaceHere.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.MapConstructions;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class GroundPlacementRuntimePlaceSelector : MonoBehaviour
    {
        /// <summary>
        /// Preview tints, both at 0.7 alpha so the template stays see-through; green when placement
        /// is allowed, red when not.
        /// </summary>
        private Color _okColor;
        private Color _failColor;

        /// <summary>
        /// Vertical lift added to the hit point's y so the template sits above the surface rather
        /// than sinking into it.
        /// </summary>
        public float ObjectHeight;

        /// <summary>
        /// Overwritten in Init with the child renderer's material, so an Inspector assignment does
        /// not survive Init.
        /// </summary>
        public Material TemplateMaterial;

        private PlayerViewController _player;
        private Transform _cachedTransform;

        private bool _isInitialized;
        private bool _placeIsOk;
        /// <summary>
        /// Yaw in degrees applied every frame after the transform is tilted to the surface normal.
        /// </summary>
        private float _yAngleRotation;
        /// <summary>
        /// Starts true, so snapping to construction objects is on until SetGridMode(false) is
        /// called.
        /// </summary>
        private bool _gridMode = true;

        /// <summary>
        /// Must be called before the preview does anything, because Update returns early until
        /// _isInitialized is set. Throws if no child has a Renderer.
        /// </summary>
        public void Init(PlayerViewController player)
        {
            _cachedTransform = transform;
            _player = player;

            // Renderer.material gives this renderer its own material instance, so tinting it does
            // not recolour other objects that share the asset.
            TemplateMaterial = GetComponentInChildren<Renderer>().material;

            // Placement is refused until the first frame in which all three raycasts hit.
            _placeIsOk = false;
            _okColor = new Color(0.1f, 0.8f, 0.1f, 0.7f);
            _failColor = new Color(0.8f, 0.1f, 0.1f, 0.7f);

            _yAngleRotation = 0;

            _isInitialized = true;
        }

        /// <summary>
        /// If any of the three rays misses within 5 units, nothing is updated that frame: the
        /// template keeps its last position, colour and _placeIsOk value.
        /// </summary>
        private void Update()
        {
            if (!_isInitialized)
                return;

            var middleRay = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
            // Second sample point 4% of the viewport below the centre. Together with the sideways
            // sample it spans a small triangle on the surface used to derive the normal.
            var middleUpRay = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.46f, 0));
            var middleSideRay = Camera.main.ViewportPointToRay(new Vector3(0.46f, 0.5f, 0));

            RaycastHit centerHitInfo;
            RaycastHit middleUpHit;
            RaycastHit middleSideHit;


            if (
                 (Physics.Raycast(middleRay, out centerHitInfo, 5)) &&
                 (Physics.Raycast(middleUpRay, out middleUpHit, 5)) &&
                 (Physics.Raycast(middleSideRay, out middleSideHit, 5))
                 )
            {
                //по данным наведенным лучам рассчитываем вектор нормальный для поверхности по которой падают лучи
                var upLine = middleUpHit.point - centerHitInfo.point;
                // Vector from the centre hit to the sample 4% left of the centre. Crossed with
                // upLine, it gives a vector perpendicular to the local surface patch.
                var sideLine = middleSideHit.point - centerHitInfo.point;

                var upVectorForTransform = Vector3.Cross(upLine, sideLine);

                //угол между нормальным вектором и вертикалью, - максимально допустимый угол
                var angleWithUp = Vector3.Angle(upVectorForTransform, Vector3.up);
                //проверяем шобы поверхность была не сликом крута
                _placeIsOk = angleWithUp < 20 && angleWithUp > -20;

                // Snapping is tried only in grid mode; a false result (hit is not a construction
                // object) falls back to the raw hit point raised by ObjectHeight.
                if (!_gridMode || !SetGridPosition(centerHitInfo))
                    _cachedTransform.position = new Vector3(centerHitInfo.point.x, centerHitInfo.point.y + ObjectHeight, centerHitInfo.point.z);
                // Setting up rotates the template to lie on the surface. The yaw it produces is
                // then replaced below.
                _cachedTransform.up = upVectorForTransform;

                // In grid mode the yaw is replaced in world space so it stays aligned with the
                // grid; otherwise the local angles are edited, which also depend on any parent.
                var newAngles = _gridMode ? _cachedTransform.eulerAngles : _cachedTransform.localEulerAngles;
                newAngles.y = _yAngleRotation;

                if(_gridMode)
                    _cachedTransform.eulerAngles = newAngles;
                else
                    _cachedTransform.localEulerAngles = newAngles;

                // Tint reflects only the slope test from this frame.
                TemplateMaterial.color = !_placeIsOk ? _failColor : _okColor;
            }
        }

        /// <summary>
        /// Accumulates yaw in degrees; reaching 360 or more resets to exactly 0 rather than
        /// wrapping, e.g. 350 + 15 gives 0, not 5. Values below 0 are left as they are.
        /// </summary>
        public void RotateTemplate(float angle)
        {
            _yAngleRotation += angle;
            if (_yAngleRotation >= 360)
                _yAngleRotation = 0;
        }

        public void SetGridMode(bool gridMode)
        {
            _gridMode = gridMode;
        }

        /// <summary>
        /// Returns the slope verdict from the last frame in which all three rays hit; false before
        /// that.
        /// </summary>
        public bool CanPlaceHere()
        {
            return _placeIsOk;
        }

        /// <summary>
        /// Returns true and moves the template only when the hit collider carries a
        /// HitableReference whose HitableObject has a ConstructionObject; otherwise it leaves the
        /// position alone for the caller to set.
        /// </summary>
        private bool SetGridPosition(RaycastHit hitInfo)
        {
            var hitableRef = hitInfo.transform.GetComponent<HitableReference>();
            if (hitableRef != null && hitableRef.HitableObject != null)
            {
                var constructionObj = hitableRef.HitableObject.GetComponent<ConstructionObject>();
                if (constructionObj != null)
                {
                    // The local shadows the component's own transform: it is the transform of the
                    // collider that was hit, and its position anchors the grid.
                    var transform = hitInfo.transform;

                    // C# % keeps the sign of the left operand, so x moves to the nearest 0.2 step
                    // from the hit toward the anchor. Example: anchor x 1.0, hit 0.53 gives diff
                    // 0.07 and x 0.60; hit 1.13 gives diff -0.13 and x 1.0.
                    float diffX = (transform.position.x - hitInfo.point.x) % 0.2f;
                    float diffZ = (transform.position.z - hitInfo.point.z) % 0.2f;

                    // Only x and z are snapped; y is the hit height plus ObjectHeight.
                    _cachedTransform.position = new Vector3(hitInfo.point.x + diffX, hitInfo.point.y + ObjectHeight, hitInfo.point.z + diffZ);
                    return true;
                }
            }
            return false;
        }
    }
}
