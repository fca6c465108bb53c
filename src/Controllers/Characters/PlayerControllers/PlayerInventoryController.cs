/*
 * Creates and initializes the player's inventory model on construction and keeps the game manager
 * and player for later use.
 */
using Assets.Scripts.Controllers.InventoryData;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    public class PlayerInventoryController 
    {
        /// <summary>
        /// Other controllers reach the inventory through this field, for example
        /// InventoryController.PlayerInventory in the craft controller.
        /// </summary>
        public PlayerInventory PlayerInventory;

        private GameManager _gameManager;
        private PlayerViewController _player;

        public PlayerInventoryController(GameManager gameManager)
        {
            _gameManager = gameManager;
            _player = gameManager.LevelManager.Player;
            PlayerInventory = new PlayerInventory();
            PlayerInventory.Init();
        }
    }
}
