/*
 * Input command that sets a fixed steering modifier on the car the player occupies, from the sign
 * of the input's x. It has no effect when the value is null or no car controller is set.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls.InputCommands
{
    public class RotateCarCommand : BaseCommand
    {
        private PlayerWorldInteractionController _playerWorldInteractionController;
        public RotateCarCommand(GameManager gameManager) : base(gameManager)
        {
            _playerWorldInteractionController = gameManager.LevelManager.Player.WorldInteractionController;
        }

        public override void Run(Vector2? value)
        {
            if (value.HasValue && _playerWorldInteractionController.CarController!=null)
            {
                // Only the sign of x counts: x = 0.7 and x = 0.01 both give 0.1, x = -0.3 gives
                // -0.1, and x = 0 sets the modifier to zero.
                if (value.Value.x > 0)
                    _playerWorldInteractionController.CarController.SteeringModifier = 0.1f;
                else if (value.Value.x < 0)
                    _playerWorldInteractionController.CarController.SteeringModifier = -0.1f;
                else
                    _playerWorldInteractionController.CarController.SteeringModifier = -0.0f;
            }
        }
    }
}
