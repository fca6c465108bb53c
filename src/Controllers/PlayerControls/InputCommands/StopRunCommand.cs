/*
 * Input command that turns run mode off on the player's movement controller with no conditions,
 * including in water mode, so it can end a run started by the run command.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.Interactive;
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls.InputCommands
{
    public class StopRunCommand : BaseCommand
    {
        private PlayerMovementController _playerMovementController;
        public StopRunCommand(GameManager gameManager) : base(gameManager)
        {
            _playerMovementController = gameManager.LevelManager.Player.PlayerMovementController;
        }


        public override void Run(Vector2? value)
        {
            _playerMovementController.SetRunMode(false);
        }
    }
}
