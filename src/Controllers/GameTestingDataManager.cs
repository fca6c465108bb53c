/*
 * Reads an optional test configuration from the game references and, when it is enabled, gives the
 * player a listed set of items. Initialize loads the config once, and EnableIfNeeded must run
 * later, after the level's player and inventory exist.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.MainManagers;
using static Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Controllers
{
    public class GameTestingDataManager
    {
        private GameManager _gameManager;

        public bool Enabled { get; private set; }

        public Dictionary<string, int> ItemsToAdd {get; private set;}

        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
            LoadConfig();
        }

        private void LoadConfig()
        {
            // Without this reference Enabled stays false and ItemsToAdd stays null, so
            // EnableIfNeeded does nothing.
            if (_gameManager.ReferencesManager.References.ContainsKey("TestConfiguration"))
            {
                var fileJson = _gameManager.ReferencesManager.References["TestConfiguration"];

                var json = new JSONObject(fileJson);

                Enabled = json.GetField("enable_test_configuration").b;
                if ( Enabled ) 
                    ItemsToAdd = MyJsonHelper.ConvertToDictStringInt( json["items_to_add"] );

            }
        }

        public void EnableIfNeeded()
        {
            if (Enabled)
            {
                // Each entry maps an item name to a count, and both are passed to the item factory
                // to build the added item.
                foreach (var item in ItemsToAdd)
                {
                    _gameManager.LevelManager.Player.InventoryController.PlayerInventory.AddItem(ItemHolderFactory.GetItem(item.Key, item.Value));
                }
            }
        }
    }
}
