/*
 * Input command that forwards a pickup press to the player's world interaction controller, which
 * decides what to pick up, if anything.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls.InputCommands
{
    public class GetItemFromGroundCommand : BaseCommand
    {
        private PlayerViewController _playerViewController;

        public GetItemFromGroundCommand(GameManager gameManager) : base(gameManager)
        {
            // The player is cached here; its world interaction controller is fetched again on each
            // run.
            _playerViewController = gameManager.LevelManager.Player;
        }


        /// <summary>
        /// Picks up the nearest world item, if one is near.
        /// </summary>
        public override void Run(Vector2? value)
        {
            _playerViewController.WorldInteractionController.GetItemFromGroundButtonClicked();
        }
    }
}
