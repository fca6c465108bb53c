/*
 * Input command for pressing the use input, which sets the world interaction controller's use
 * button state to true.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.Interactive;
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls.InputCommands
{
    public class UseCommand : BaseCommand
    {
        private PlayerViewController _playerViewController;

        public UseCommand(GameManager gameManager) : base(gameManager)
        {
            _playerViewController = gameManager.LevelManager.Player;
        }

        public override void Run(Vector2? value)
        {
            // Ignored while a car controller is set; leaving the car is handled by the stop use
            // command on release.
            if(_playerViewController.WorldInteractionController.CarController==null)
                _playerViewController.WorldInteractionController.ChangeUseButtonState(true);
        }
    }
}
