/*
 * Previews where a farming object will be placed and whether it fits there. After Init, Update
 * runs CanPlace on a timer. CanPlace casts a ray from the screen centre and snaps the hit point to
 * a grid, or to the height locked by FixCurrentHeight. It moves the object to that point and
 * checks four terrain samples around it against ObjectHeight. The result tints every renderer in
 * ChangeColorList red or green.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Controllers.Characters.PlayerControllers;

namespace Assets.Scripts.Controllers
{
    public class FarmingPlacementController : MonoBehaviour {

        #region Inspector
        public float ObjectHeight;
        public List<Renderer> ChangeColorList;
        #endregion

        #region private fields
        private PlayerViewController _player;

        private Transform _cachedTransform;
        /// <summary>
        /// The first check runs 0.2 s after Init. Later checks run every 0.1 s, because Update
        /// resets the timer to that value.
        /// </summary>
        private float _raycastTimer = 0.2f;

        private bool _isInitialized;
        /// <summary>
        /// This starts false, so a first successful check does not repaint anything. Only a change
        /// between locked and unlocked recolours the materials.
        /// </summary>
        private bool _lockedColor;

        private bool _isHeightFixed;

        private BoxCollider _mainCollider;

        private bool _isReady;

        /// <summary>
        /// Snapped position from the last CanPlace call that passed all four corner checks.
        /// FixCurrentHeight reads its y.
        /// </summary>
        private Vector3 _lastCalcPos;
        #endregion

        #region public properties

        public bool IsReady
        {
            get
            {
                return this._isReady;
            }
            set
            {
                this._isReady = value;
            }
        }

        public bool IsHeightFixed
        {
            get
            {
                return this._isHeightFixed;
            }
            set
            {
                this._isHeightFixed = value;
            }
        }

        public float FixedHeight { get; set; }

        #endregion

        #region public methods

        /// <summary>
        /// Must run before Update does any work, because CanPlace uses the cached transform and
        /// collider set here.
        /// </summary>
        public void Init(PlayerViewController player)
        {
            this._cachedTransform = this.transform;
            this._player = player;

            this._mainCollider = GetComponent<BoxCollider>();

            this.IsHeightFixed = false;

            this._isInitialized = true;
        }

        /// <summary>
        /// Works as a toggle. When the height is free, it locks to the current snapped y, but only
        /// if placement succeeds right now. That call also moves the object. When the height is
        /// already locked, it releases it with no check.
        /// </summary>
        public void FixCurrentHeight()
        {
            if(!this.IsHeightFixed)
            {
                if(this.CanPlace())
                {
                    this.FixedHeight = this._lastCalcPos.y;

                    this._isHeightFixed = true;
                }
            }
            else
            {
                this._isHeightFixed = false;
            }

        }

        #endregion

        void Update()
        {
            if (!_isInitialized)
                return;

            _raycastTimer -= Time.deltaTime;

            if (_raycastTimer <= 0)
            {
                if (CanPlace())
                    UpdateLockedColor(false);
                else
                    UpdateLockedColor(true);
                _raycastTimer = 0.1f;
            }
        }

        private void UpdateLockedColor(bool locked)
        {
            if(this._lockedColor != locked)
            {
                this._lockedColor = locked;

                // Changing sharedMaterial affects every renderer that uses the same material. The
                // original alpha is kept, so only the hue changes.
                foreach(var renderItem in this.ChangeColorList)
                {
                    var saveAlpha = renderItem.sharedMaterial.color.a;

                    if (this._lockedColor)
                        renderItem.sharedMaterial.color = new Color(0.8f, 0.1f, 0.0f, saveAlpha);
                    else
                        renderItem.sharedMaterial.color = new Color(0.0f, 0.8f, 0.1f, saveAlpha);
                }
            }
        }

        private bool CanPlace()
        {
            // Turns off this object's own box so the ray does not stop on the preview itself.
            this._mainCollider.enabled = false;

            var ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));

            RaycastHit hit;

            // Only hits within 12 units count. A miss clears IsReady.
            if (Physics.Raycast(ray, out hit, 12))
            {
                float xStepRaycast = 1;
                float yStepRaycast = 0.2f;

                float yCoord = 0;
                if (this.IsHeightFixed)
                    yCoord = FixedHeight;
                else
                    yCoord = hit.point.y - hit.point.y % yStepRaycast;

                // x and z snap to whole units toward zero: a hit at x 5.7 gives 5.
                Vector3 calcPos = new Vector3(hit.point.x - hit.point.x % xStepRaycast, yCoord, hit.point.z - hit.point.z % xStepRaycast);

                // The four samples sit at the diagonal corners two units out in x and z. Any
                // corner whose terrain height differs from yCoord by more than ObjectHeight
                // rejects the spot.
                var calcColPos = new Vector3(calcPos.x - 2, calcPos.y, calcPos.z - 2);

                var groundHeight = Terrain.activeTerrain.SampleHeight(calcColPos);

                var delta = Mathf.Abs(groundHeight - yCoord);

                if (delta > this.ObjectHeight)
                    return false;

                calcColPos = new Vector3(calcPos.x + 2, calcPos.y, calcPos.z - 2);

                groundHeight = Terrain.activeTerrain.SampleHeight(calcColPos);

                delta = Mathf.Abs(groundHeight - yCoord);

                if (delta > this.ObjectHeight)
                    return false;

                calcColPos = new Vector3(calcPos.x + 2, calcPos.y, calcPos.z + 2);

                groundHeight = Terrain.activeTerrain.SampleHeight(calcColPos);

                delta = Mathf.Abs(groundHeight - yCoord);

                if (delta > this.ObjectHeight)
                    return false;

                calcColPos = new Vector3(calcPos.x - 2, calcPos.y, calcPos.z + 2);

                groundHeight = Terrain.activeTerrain.SampleHeight(calcColPos);

                delta = Mathf.Abs(groundHeight - yCoord);

                if (delta > this.ObjectHeight)
                    return false;

                // A corner rejection returns before this point and leaves IsReady at its previous
                // value. Only success moves the object and sets it.
                this._lastCalcPos = calcPos;

                this._cachedTransform.position = calcPos;
                this._cachedTransform.localRotation = Quaternion.identity;
                this._cachedTransform.up = Vector3.up;

                this._isReady = true;
                return true;
            }

            this._isReady = false;
            return false;
        }
    }

}
