using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls.InputCommands
{
    /// <summary>
    /// One player input action. Commands are built before the player's equipment and UI
    /// controllers exist, so those are reached only in Run.
    /// </summary>
    public class BaseCommand
    {
        protected GameManager _gameManager;

        public BaseCommand(GameManager gameManager)
        {
            _gameManager = gameManager;
        }

        public virtual void Run(Vector2? value = null)
        {
        }

        /// <summary>
        /// For buttons. The overrides declare no default value, so a call with no argument on a
        /// derived command comes here.
        /// </summary>
        public void Run() => Run(null);
    }
}
