/*
 * A button-like activator that colors its own material green while its activator state is on and
 * red while off, and activates its linked object when used.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.Interactive.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Models {
    public class InteractiveActivator : BaseActivator, IBaseInteractive {
        private Material _buttonMaterial;

        public override void Init(GameManager gameManager) {
            base.Init(gameManager);
            // Renderer.material gives this renderer its own material instance, so recoloring
            // affects only this button.
            _buttonMaterial = _cachedTransform.gameObject.GetComponent<Renderer>().material;
        }

        protected override void UpdateActivatorState(bool state) {
            base.UpdateActivatorState(state);
            if(_buttonMaterial != null)
                _buttonMaterial.color = _activatorState ? Color.green : Color.red;
        }

        public bool Use(PlayerViewController pvc = null) {
            // Nothing happens when no object is linked, but success is still reported.
            if(LinkedObject != null)
                LinkedObject.Activate();
            return true;
        }

        public bool IsUsing() {
            return false;
        }
    }
}
