/*
 * Moves a fired arrow along a ballistic path each frame, sticks it to whatever it hits, and after
 * a fixed delay returns it to a root transform for reuse. Init arms the arrow by splitting the
 * launch velocity into horizontal and vertical parts and restoring its physics components. Update
 * integrates the flight until OnCollisionEnter sets the stopped flag. From then a five-second
 * countdown runs, after which IsFree becomes true and the arrow is reparented to the transform
 * stored by SetRoot.
 */
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class ArrowController : MonoBehaviour
    {
        private Transform _rootTransform;

        public ItemBase BaseArrowItem { get; set; }

        private Transform _cachedTransform;

        public bool IsFree
        {
            get;
            private set;
        }

        private Vector3 _direction;

        private Vector3 _horSpeed;

        private float _verticalSpeed;

        private const float _poolTimerInitValue = 5f;

        private bool _initialized;

        private bool _stopped;

        private float _backToPoolTimer = _poolTimerInitValue;

        public void SetRoot(Transform root)
        {
            _rootTransform = root;
        }

        public void Init(float speed, Vector3 direction)
        {
            // Example: speed 10 and direction (3,4,0) normalize to (0.6,0.8,0), giving horizontal
            // velocity (6,0,0) and vertical speed 8.
            _direction = direction.normalized;
            _horSpeed = _direction;
            _horSpeed.y = 0;
            _horSpeed *= speed;

            _verticalSpeed = _direction.y*speed;

            _cachedTransform = transform;

            // The Rigidbody is added again here because OnCollisionEnter destroys it on impact, so
            // a reused arrow would otherwise fly without one.
            if (GetComponent<Rigidbody>() == null)
                gameObject.AddComponent<Rigidbody>();
            GetComponent<Collider>().enabled = true;
            UpdateRotation();

            IsFree = false;

            _stopped = false;

            _initialized = true;
        }

        private void Update()
        {
            if (_initialized && !IsFree)
            {
                float deltaTime = Time.deltaTime;
                if (!_stopped)
                {
                    Vector3 position = _cachedTransform.position;
                    // Height uses the vertical speed from before this frame's gravity step, so
                    // gravity first changes the height on the next frame.
                    float nextYValue = position.y + _verticalSpeed*deltaTime;
                    position += _horSpeed*deltaTime;
                    position.y = nextYValue;

                    _verticalSpeed -= deltaTime*9.81f;

                    _cachedTransform.position = position;

                    UpdateRotation();
                }
                else
                {
                    _backToPoolTimer -= deltaTime;
                    // The timer is reset before the arrow is freed, so its next flight gets the
                    // full five seconds after its next hit.
                    if (_backToPoolTimer < 0f)
                    {
                        _backToPoolTimer = _poolTimerInitValue;
                        IsFree = true;
                        _initialized = false;
                        _cachedTransform.parent = _rootTransform;
                        _cachedTransform.position = Vector3.zero;
                    }
                }
            }
        }

        private void UpdateRotation()
        {
            // Faces the arrow along its current velocity, which combines the fixed horizontal part
            // with the falling vertical part.
            _cachedTransform.rotation = Quaternion.LookRotation(
                new Vector3(_horSpeed.x, _verticalSpeed, _horSpeed.z),
                new Vector3(0f, _verticalSpeed, 0f));
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Stopping halts the flight step and starts the return countdown in Update; removing
            // the Rigidbody and disabling the collider keep the stuck arrow from being pushed or
            // hit again.
            _stopped = true;
            Destroy(GetComponent<Rigidbody>());
            GetComponent<Collider>().enabled = false;

            // Parenting to the hit object makes the arrow move with it until the countdown returns
            // it to the root.
            _cachedTransform.parent = collision.transform;

            IHitable hitable = collision.gameObject.GetComponent<IHitable>();
            if (hitable != null)
                hitable.Hit(BaseArrowItem);
        }
    }
}
