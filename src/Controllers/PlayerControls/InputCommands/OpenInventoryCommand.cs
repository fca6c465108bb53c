/*
 * Input command that opens the player panel with no parameters. The player reference is taken
 * once, at construction, from the level manager.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.Interactive;
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls.InputCommands
{
    public class OpenInventoryCommand : BaseCommand
    {
        private PlayerViewController _playerViewController;

        public OpenInventoryCommand(GameManager gameManager) : base(gameManager)
        {
            _playerViewController = gameManager.LevelManager.Player;
        }


        public override void Run(Vector2? value)
        {
            // While a car controller is set, the player is in a car, so the panel stays closed.
            if (_playerViewController.WorldInteractionController.CarController==null)
            _playerViewController.PlayerUiController.GameScreenView.PlayerPanel.ShowWithParams(null);
        }
    }
}
