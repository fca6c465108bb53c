/*
 * Builds the player's upgradable skills from the "skills" object of the "PlayerStats" reference
 * JSON, creating one PlayerStatUpgradable per key and initialising it from that key's entry. The
 * eight named fields are then pointed at the same instances held in UpgradableStats, so a change
 * made through either is visible through both.
 */
using Assets.Scripts.Models.PlayerStats;
using System.Collections.Generic;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers {
    public class PlayerSkillsController {

        public Dictionary<string, PlayerStatUpgradable> UpgradableStats;
        public PlayerStatUpgradable Strength;
        public PlayerStatUpgradable Agility;
        public PlayerStatUpgradable Luck;
        public PlayerStatUpgradable Medical;
        public PlayerStatUpgradable Craft;
        public PlayerStatUpgradable Electronics;
        public PlayerStatUpgradable Mechanics;
        public PlayerStatUpgradable Farming;


        private GameManager _gameManager;
        private PlayerViewController _player;

        public PlayerSkillsController(GameManager gameManager) {
            _gameManager = gameManager;
            _player = gameManager.LevelManager.Player;
            InitSkillsData();
        }

        /// <summary>
        /// The dictionary receives every skill key in the JSON, including any beyond the eight
        /// named fields.
        /// </summary>
        private void InitSkillsData() {
            UpgradableStats = new Dictionary<string, PlayerStatUpgradable>();

            string characterStatsStr = _gameManager.ReferencesManager.References["PlayerStats"];
            JSONObject characterStatsJson = new JSONObject(characterStatsStr);
            Dictionary<string, JSONObject> skillsJson = MyJsonHelper.ConvertToDictStringObject(characterStatsJson["skills"]);

            foreach (var kvp in skillsJson) {
                UpgradableStats[kvp.Key] = new PlayerStatUpgradable();
                UpgradableStats[kvp.Key].Initialize(kvp.Value);
            }

            // Each of these lookups throws KeyNotFoundException if the JSON lacks that skill,
            // which aborts the constructor.
            Strength = UpgradableStats["Strength"];
            Agility = UpgradableStats["Agility"];
            Luck = UpgradableStats["Luck"];
            Medical = UpgradableStats["Medical"];
            Craft = UpgradableStats["Craft"];
            Electronics = UpgradableStats["Electronics"];
            Mechanics = UpgradableStats["Mechanics"];
            Farming = UpgradableStats["Farming"];
        }

    }
}
