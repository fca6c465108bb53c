using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls.InputCommands
{
    public class AttackCommand : BaseCommand
    {
        private PlayerViewController _playerViewController;

        public AttackCommand(GameManager gameManager) : base(gameManager)
        {
            _playerViewController = gameManager.LevelManager.Player;
        }


        /// <summary>
        /// The item in hand acts: strike, shoot, place, or put down what is carried.
        /// </summary>
        public override void Run(Vector2? value)
        {
            _playerViewController.PlayerEquipmentController.AttackClicked();
        }
    }
}
