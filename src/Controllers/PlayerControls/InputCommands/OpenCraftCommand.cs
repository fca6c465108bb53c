using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls.InputCommands
{
    public class OpenCraftCommand : BaseCommand
    {
        private PlayerViewController _playerViewController;

        public OpenCraftCommand(GameManager gameManager) : base(gameManager)
        {
            _playerViewController = gameManager.LevelManager.Player;
        }


        /// <summary>
        /// Opens the craft panel only when on foot, as the inventory key does.
        /// </summary>
        public override void Run(Vector2? value)
        {
            if (_playerViewController.WorldInteractionController.CarController == null)
                _playerViewController.PlayerUiController.GameScreenView.CraftPanel.Show();
        }
    }
}
