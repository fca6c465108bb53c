/*
 * Input command that forwards a reload request to the player's equipment controller.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls.InputCommands
{

    class ReloadCommand : BaseCommand
    {
        private PlayerViewController _playerViewController;
        public ReloadCommand(GameManager gameManager) : base(gameManager)
        {
            _playerViewController = gameManager.LevelManager.Player;
        }


        public override void Run(Vector2? value)
        {
            // Any action already in progress on the player blocks the reload, so a reload press
            // during it is dropped rather than queued.
            if (_playerViewController.CurrentPlayerAction!=null)
                return;

            _playerViewController.PlayerEquipmentController.ReloadClicked();
        }
    }
}
