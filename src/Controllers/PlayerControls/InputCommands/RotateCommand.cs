/*
 * Input command that passes a non-empty input vector to the movement controller's rotation handler
 * and ignores a null value.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.Interactive;
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls.InputCommands
{
    public class RotateCommand : BaseCommand
    {
        private PlayerMovementController _playerMovementController;
        public RotateCommand(GameManager gameManager) : base(gameManager)
        {
            _playerMovementController = gameManager.LevelManager.Player.PlayerMovementController;
        }


        public override void Run(Vector2? value)
        {
            if (value.HasValue)
            {
                // A zero vector such as (0, 0) is skipped, so a released stick sends no rotation
                // update at all.
                if(value.Value.magnitude>0)
                    _playerMovementController.OnRotation(value.Value);
            }
        }
    }
}
