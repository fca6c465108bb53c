/*
 * Input command that flips the player's auto aim: it reads the current mode from the world
 * interaction controller, then pushes the new one to the player and to the mode button.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls.InputCommands
{
    public class AutoAimCommand : BaseCommand
    {
        private PlayerViewController _playerViewController;

        public AutoAimCommand(GameManager gameManager) : base(gameManager)
        {
            _playerViewController = gameManager.LevelManager.Player;
        }


        /// <summary>
        /// Toggles auto aim and shows the new state on its button.
        /// </summary>
        public override void Run(Vector2? value)
        {
            // The mode is read again on each press, so a change made elsewhere still toggles
            // correctly.
            bool newMode = !_playerViewController.WorldInteractionController.AutoAimMode;
            _playerViewController.SetAutoAimMode(newMode);
            _playerViewController.PlayerUiController.GameScreenView.ModeButtons.ChangeAutoAimModeButtonState(newMode);
        }
    }
}
