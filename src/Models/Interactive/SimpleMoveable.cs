/*
 * A carryable world object: Grab attaches it to the player's carry point and freezes its physics,
 * and Place returns it to its former parent with physics restored.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Interactive.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Models.Interactive {
    public class SimpleMoveable : MonoBehaviour, IInitializable, IMoveable {
        private Transform _oldParentTransform;
        private Rigidbody _rigidbody;

        /// <summary>
        /// Caches the Rigidbody used by Grab and Place, so Init must run before either.
        /// </summary>
        public void Init(GameManager gameManager) {
            _rigidbody = GetComponent<Rigidbody>();
        }

        public bool Grab(PlayerViewController player) {
            _oldParentTransform = transform.parent;

            transform.parent = player.WorldInteractionController.CarryObjectPoint.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            _rigidbody.isKinematic = true;

            return true;
        }

        public bool Place() {
            transform.parent = _oldParentTransform;
            _rigidbody.isKinematic = false;

            return true;
        }
    }
}
