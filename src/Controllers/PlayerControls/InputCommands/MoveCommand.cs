/*
 * Input command that passes the stick vector straight to the player's movement controller, which
 * is cached at construction.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls.InputCommands
{
    public class MoveCommand : BaseCommand
    {
        private PlayerMovementController _playerMovementController;
        public MoveCommand(GameManager gameManager) : base(gameManager)
        {
            _playerMovementController = gameManager.LevelManager.Player.PlayerMovementController;
        }


        /// <summary>
        /// Null means the stick was released, which stops the player.
        /// </summary>
        public override void Run(Vector2? value)
        {
            // Example: a release sends null, which becomes (0, 0); a push of (0.5, 1) passes
            // through unchanged.
            _playerMovementController.OnPlayerMove(value ?? Vector2.zero);
        }
    }
}
