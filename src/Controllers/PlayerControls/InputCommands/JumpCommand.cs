using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls.InputCommands
{
    public class JumpCommand : BaseCommand
    {
        // Above gravity (9.81), so the player rises for about half a second.
        private const float JumpSpeed = 15f;

        private PlayerMovementController _playerMovementController;
        public JumpCommand(GameManager gameManager) : base(gameManager)
        {
            _playerMovementController = gameManager.LevelManager.Player.PlayerMovementController;
        }


        /// <summary>
        /// Jumps only from the ground, so a press in the air does nothing.
        /// </summary>
        public override void Run(Vector2? value)
        {
            if (_playerMovementController.CharacterController.isGrounded)
                _playerMovementController.OnPlayerJump(JumpSpeed);
        }
    }
}
