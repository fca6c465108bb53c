/*
 * Input command that switches the player's movement controller into run mode.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.Interactive;
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls.InputCommands
{
    public class RunCommand : BaseCommand
    {
        private PlayerMovementController _playerMovementController;
        public RunCommand(GameManager gameManager) : base(gameManager)
        {
            _playerMovementController = gameManager.LevelManager.Player.PlayerMovementController;
        }


        public override void Run(Vector2? value)
        {
            // Running is refused while the controller reports water mode; the paired stop command
            // clears run mode without this check.
            if(!_playerMovementController.InWaterMode)
                _playerMovementController.SetRunMode(true);
        }
    }
}
