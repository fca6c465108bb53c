/*
 * Carries a world object the player has grabbed. SetGrabbedItem attaches a runtime placement
 * selector to the object and disables its collider, and rotate and grid clicks are forwarded to
 * that selector. An attack click asks the world interaction controller to place the object and
 * then empties the hands. Switching away destroys the selector and re-enables the collider. The
 * grid choice is kept in a field, so a later grab on this controller starts with the last setting.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
    public class GrabItemController : BaseItemController
    {
        private GroundPlacementRuntimePlaceSelector _groundPlacementRuntimePlaceSelector;
        private Collider _grabbedItemCollider;
        /// <summary>
        /// Starts true, so grid mode is on until GridClicked turns it off.
        /// </summary>
        private bool _gridModeState = true;

        protected override void OnControllerEnable()
        {
            base.OnControllerEnable();
            GameManager.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Groundplaced");
        }

        public override void AttackClicked()
        {
            base.AttackClicked();
            PlayerWorldInteractionController playerWorldInteractionController = GameManager.LevelManager.Player.WorldInteractionController;
            if (playerWorldInteractionController != null)
                playerWorldInteractionController.PlaceMoveblaObject();

            Player.PlayerEquipmentController.SetEmptyHands();
        }

        /// <summary>
        /// Any switch away from this controller (AttackClicked's too) undoes what SetGrabbedItem did.
        /// </summary>
        protected override void OnControllerDisable()
        {
            base.OnControllerDisable();
            if(_groundPlacementRuntimePlaceSelector != null)
                Destroy(_groundPlacementRuntimePlaceSelector);
            if (_grabbedItemCollider != null)
            {
                // The collider was disabled while carrying and is re-enabled here.
                _grabbedItemCollider.enabled = true;
                _grabbedItemCollider = null;
            }
        }

        public void SetGrabbedItem(Transform grabbedTransform)
        {
            // The carried object is a world object, not the hands' weapon, so a controller switch
            // (ClearHands) leaves it in the world.
            _grabbedItemCollider = grabbedTransform.GetComponent<Collider>();
            _groundPlacementRuntimePlaceSelector = grabbedTransform.gameObject.AddComponent<GroundPlacementRuntimePlaceSelector>();
            // Distance from the transform's position down to the bottom of the collider bounds.
            // For example, position y 1.0, bounds centre y 0.8 and size y 2.0 give 1.0 - 0.8 + 1.0
            // = 1.2.
            _groundPlacementRuntimePlaceSelector.ObjectHeight = grabbedTransform.position.y - _grabbedItemCollider.bounds.center.y + _grabbedItemCollider.bounds.size.y / 2;
            _groundPlacementRuntimePlaceSelector.Init(Player);
            _groundPlacementRuntimePlaceSelector.SetGridMode(_gridModeState);
            if(_grabbedItemCollider != null)
                _grabbedItemCollider.enabled = false;
        }

        public override void RotateClicked()
        {
            base.RotateClicked();
            // Each click turns the template by a fixed 15.
            if (_groundPlacementRuntimePlaceSelector != null)
                _groundPlacementRuntimePlaceSelector.RotateTemplate(15f);
        }

        public override void GridClicked(bool state)
        {
            base.GridClicked(state);
            // Stored even when nothing is grabbed, so the choice applies when SetGrabbedItem next
            // creates a selector.
            _gridModeState = state;
            if (_groundPlacementRuntimePlaceSelector != null)
                _groundPlacementRuntimePlaceSelector.SetGridMode(_gridModeState);
        }
    }
}
