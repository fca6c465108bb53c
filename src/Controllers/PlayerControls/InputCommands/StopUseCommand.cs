/*
 * Input command for releasing the use input. On foot it sets the use button state to false; inside
 * a car it makes the player exit the car instead.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.Interactive;
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls.InputCommands
{
    public class StopUseCommand : BaseCommand
    {
        private PlayerViewController _playerViewController;

        public StopUseCommand(GameManager gameManager) : base(gameManager)
        {
            _playerViewController = gameManager.LevelManager.Player;
        }


        public override void Run(Vector2? value)
        {

            // The car check mirrors the use command, which only presses the use button while no
            // car controller is set.
            if (_playerViewController.WorldInteractionController.CarController == null)
                _playerViewController.WorldInteractionController.ChangeUseButtonState(false);
            else
                _playerViewController.WorldInteractionController.ExitCar();

        }
    }
}
