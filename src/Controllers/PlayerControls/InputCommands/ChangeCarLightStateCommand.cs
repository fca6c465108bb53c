/*
 * Input command that toggles the headlights through the world interaction controller cached at
 * construction; the car is looked up only when the command runs.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls.InputCommands
{
    public class ChangeCarLightStateCommand : BaseCommand
    {
        private PlayerWorldInteractionController _playerWorldInteractionController;
        public ChangeCarLightStateCommand(GameManager gameManager) : base(gameManager)
        {
            // The controller is cached here, not the car, so the command follows whichever car is
            // entered later.
            _playerWorldInteractionController = gameManager.LevelManager.Player.WorldInteractionController;
        }

        /// <summary>
        /// Switches the headlights of the car being driven; on foot it does nothing.
        /// </summary>
        public override void Run(Vector2? value)
        {
            if (_playerWorldInteractionController.CarController != null)
                _playerWorldInteractionController.CarController.SwitchHeadlight();
        }
    }
}
