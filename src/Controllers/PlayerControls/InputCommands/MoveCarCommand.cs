/*
 * Input command that turns the vertical stick axis into the driven car's acceleration modifier;
 * horizontal input is ignored, and on foot the command does nothing.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls.InputCommands
{
    public class MoveCarCommand : BaseCommand
    {
        private PlayerWorldInteractionController _playerWorldInteractionController;
        public MoveCarCommand(GameManager gameManager) : base(gameManager)
        {
            _playerWorldInteractionController = gameManager.LevelManager.Player.WorldInteractionController;
        }

        /// <summary>
        /// Example: input (0.3, 0.8) gives 0.1, and (0, -0.01) gives -0.1; the size of the push
        /// makes no difference.
        /// </summary>
        public override void Run(Vector2? value)
        {
            // A null car means the player is on foot, and the input is dropped.
            if (_playerWorldInteractionController.CarController != null)
            {
                // Only the sign of y matters: forward input accelerates at 0.1, backward at -0.1.
                // Zero or null (the stick released) stops accelerating.
                float y = value.HasValue ? value.Value.y : 0f;
                if (y > 0)
                    _playerWorldInteractionController.CarController.AccelModifier = 0.1f;
                else if (y < 0)
                    _playerWorldInteractionController.CarController.AccelModifier = -0.1f;
                else
                    _playerWorldInteractionController.CarController.AccelModifier = 0f;
            }
        }
    }
}
