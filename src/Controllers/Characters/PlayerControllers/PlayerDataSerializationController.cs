/*
 * Converts the player's live state into a PlayerSaveModel and writes such a model back onto the
 * player. GetModel reads the game clock, the transform (or the car's exit point), stats, skills,
 * the current craft, the inventory and learned blueprints. RestoreDataFromSaveModel applies the
 * same groups in roughly that order and works out the offline time from the saved logout
 * timestamp. Both methods reach everything through the player resolved once in the constructor, so
 * LevelManager.Player must already exist when this controller is built. GetModel also advances the
 * player's play-time counters, so calling it changes state.
 */
using static Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.SaveModels;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers {

    public class PlayerDataSerializationController {

        private GameManager _gameManager;
        private PlayerViewController _player;


        public PlayerDataSerializationController(GameManager gameManager) {
            _gameManager = gameManager;
            _player = gameManager.LevelManager.Player;
        }

        public PlayerSaveModel GetModel() {
            PlayerSaveModel model = new PlayerSaveModel();
            model.SaveVersion = 1;
            // LogoutTs is local wall-clock time; RestoreDataFromSaveModel subtracts it from
            // DateTime.Now to get how long the player was away.
            model.LogoutTs = DateTime.Now;
            model.CurrentCycleTime = _gameManager.LevelManager.WorldController.GameTimeController.GetCurrentCycleTime();
            model.CurrentGameDay = _gameManager.LevelManager.WorldController.GameTimeController.GetCurrentGameDay();
            // While the player sits in a car, the car exit point's world position is saved in
            // place of the player's local position, so a reload puts the player beside the car
            // rather than in the seat. The rotation saved below is still the player's own.
            var tempPoint = _player.CachedTransform.localPosition;
            if (_player.WorldInteractionController.CarController != null) 
                tempPoint = _player.WorldInteractionController.CarController.ExitPoint.transform.position;
            model.Position = tempPoint;
            model.Rotation = _player.CachedTransform.localEulerAngles;
            // Adds the seconds since StartGameTime to the running total, then restarts
            // StartGameTime at now, so repeated saves count each interval once. Example: a total
            // of 500 with a session that started 120 s ago becomes 620, and the next save counts
            // from this moment.
            int currentSessionTime = (int)DateTime.Now.Subtract(_player.PlayerStatsController.StartGameTime).TotalSeconds;
            _player.PlayerStatsController.TotalSecondsPlayed += currentSessionTime;
            
            model.TotalSecondsPlayed = _player.PlayerStatsController.TotalSecondsPlayed;
            _player.PlayerStatsController.StartGameTime = DateTime.Now;
            
            model.LastAirDropDay = _player.PlayerStatsController.LastAirDropDay;
            
            // The saved keys are lowercase while the live stat keys are capitalised;
            // RestoreDataFromSaveModel reads these lowercase keys back.
            model.Stats = new Dictionary<string, float> {
                {"health", _player.PlayerStatsController.Stats["Health"].CurrentValue },
                {"hunger", _player.PlayerStatsController.Stats["Hunger"].CurrentValue },
                {"thirst", _player.PlayerStatsController.Stats["Thirst"].CurrentValue },
                {"infection", _player.PlayerStatsController.Stats["Infection"].CurrentValue }
            };
            
            model.Skills = new Dictionary<string, float> {
                {"Strength", _player.PlayerStatsController.Skills.UpgradableStats["Strength"].CurrentValue },
                {"Agility", _player.PlayerStatsController.Skills.UpgradableStats["Agility"].CurrentValue },
                {"Luck", _player.PlayerStatsController.Skills.UpgradableStats["Luck"].CurrentValue },
                {"Medical", _player.PlayerStatsController.Skills.UpgradableStats["Medical"].CurrentValue },
                {"Craft", _player.PlayerStatsController.Skills.UpgradableStats["Craft"].CurrentValue },
                {"Electronics", _player.PlayerStatsController.Skills.UpgradableStats["Electronics"].CurrentValue },
                {"Mechanics", _player.PlayerStatsController.Skills.UpgradableStats["Mechanics"].CurrentValue },
                {"Farming", _player.PlayerStatsController.Skills.UpgradableStats["Farming"].CurrentValue }
            };

            // A CurrentCraftSaveModel is always created. With no active craft its ItemName stays
            // unset, and RestoreDataFromSaveModel treats that as nothing to resume.
            model.CurrentCraft = new CurrentCraftSaveModel();
            if (_player.CraftController.CurrentCraft != null) {
                model.CurrentCraft.ItemName = _player.CraftController.CurrentCraft.ItemName;
                model.CurrentCraft.ItemAmount = _player.CraftController.CurrentCraft.ItemAmount;
                // The start time is stored as text from ToString and read back with DateTime.Parse
                // on restore.
                model.CurrentCraft.StartCraftTime = _player.CraftController.CurrentCraft.StartTime.ToString();
            }

            //inventory
            model.PlayerInventory = _player.InventoryController.PlayerInventory.GetModel();

            // On restore only each entry's ItemName is used to rebuild the learned list.
            model.LearnedBlueprints = new ListItemBaseSaveModel(_player.PlayerStatsController.BlueprintsData.LearnedBlueprints);
            
            return model;
        }

        public void RestoreDataFromSaveModel(PlayerSaveModel saveModel) {
            // Real time elapsed since the save's logout. It is stored on the stats controller and
            // also passed to RefreshPlayerEnergy further down.
            TimeSpan timeDiffSinceLastLogin = DateTime.Now.Subtract(saveModel.LogoutTs);
            _player.PlayerStatsController.TimeDiffSinceLastLogin = timeDiffSinceLastLogin;

            //for statistic
            _player.PlayerStatsController.StartGameTime = DateTime.Now;
            _player.PlayerStatsController.TotalSecondsPlayed = saveModel.TotalSecondsPlayed;
            _player.PlayerStatsController.LastAirDropDay = saveModel.LastAirDropDay;
            float fullCycleTime = _gameManager.LevelManager.WorldController.GameTimeController.GetFullCycleTime();
            // Whole in-game days are the total play seconds divided by one full day cycle, rounded
            // down. Example: 2500 s with a 1200 s cycle gives 2.08, so 2.
            _player.PlayerStatsController.TotalInGameDays = UnityEngine.Mathf.FloorToInt(saveModel.TotalSecondsPlayed / fullCycleTime);
            
            // The position is applied as a local position, matching what GetModel stored (the
            // local position, or the car exit point while in a car).
            _player.CachedTransform.localPosition = saveModel.Position;
            // The body turns each frame to its spawn yaw, which it still has here, plus RotationX.
            _player.PlayerMovementController.RotationX = saveModel.Rotation.y - _player.CachedTransform.eulerAngles.y;
            _player.CachedTransform.localEulerAngles = saveModel.Rotation;
            _player.PlayerMovementController.ResetPrevPosition();
            
            // All four stat keys must be in the save. Each skill is optional, and a missing one
            // keeps its JSON default.
            _player.PlayerStatsController.Stats["Health"].CurrentValue = saveModel.Stats["health"];
            _player.PlayerStatsController.Stats["Hunger"].CurrentValue = saveModel.Stats["hunger"];
            _player.PlayerStatsController.Stats["Thirst"].CurrentValue = saveModel.Stats["thirst"];
            _player.PlayerStatsController.Stats["Infection"].CurrentValue = saveModel.Stats["infection"];
            // AddPoints adds the saved value on top of the value set from JSON when the skills
            // were built. It caps the result at the skill's MaxValue and may change its level and
            // fire NewLevelWasReached.
            if (saveModel.Skills.ContainsKey("Strength"))
                _player.PlayerStatsController.Skills.UpgradableStats["Strength"].AddPoints(saveModel.Skills["Strength"]);
            if (saveModel.Skills.ContainsKey("Agility"))
                _player.PlayerStatsController.Skills.UpgradableStats["Agility"].AddPoints(saveModel.Skills["Agility"]);
            if (saveModel.Skills.ContainsKey("Luck"))
                _player.PlayerStatsController.Skills.UpgradableStats["Luck"].AddPoints(saveModel.Skills["Luck"]);
            if (saveModel.Skills.ContainsKey("Medical"))
                _player.PlayerStatsController.Skills.UpgradableStats["Medical"].AddPoints(saveModel.Skills["Medical"]);
            if (saveModel.Skills.ContainsKey("Craft"))
                _player.PlayerStatsController.Skills.UpgradableStats["Craft"].AddPoints(saveModel.Skills["Craft"]);
            if (saveModel.Skills.ContainsKey("Electronics"))
                _player.PlayerStatsController.Skills.UpgradableStats["Electronics"].AddPoints(saveModel.Skills["Electronics"]);
            if (saveModel.Skills.ContainsKey("Mechanics"))
                _player.PlayerStatsController.Skills.UpgradableStats["Mechanics"].AddPoints(saveModel.Skills["Mechanics"]);
            if (saveModel.Skills.ContainsKey("Farming"))
                _player.PlayerStatsController.Skills.UpgradableStats["Farming"].AddPoints(saveModel.Skills["Farming"]);

            // Runs after the stats are restored and gets the offline time together with the saved
            // OnBed flag.
            _player.PlayerStatsController.RefreshPlayerEnergy(timeDiffSinceLastLogin, saveModel.OnBed);
            
            //ITEMS in inventory
            for (int i = 0; i < saveModel.PlayerInventory.BagInventorySaveModel.SlotAmount; i++) {
                // Saved slot i is placed into live slot i, so the live bag needs at least
                // SlotAmount slots. An empty saved slot leaves the live slot as it is, and every
                // filled one is rebuilt through ItemHolderFactory.
                var slotData = saveModel.PlayerInventory.BagInventorySaveModel.Slots[i].PlacedItem;
                if (slotData != null)
                    _player.InventoryController.PlayerInventory.BagInventory.Slots[i].PlacedItem = ItemHolderFactory.GetItem(slotData);
            }

            // Quick slots and equipment below use the same index-for-index matching and skip empty
            // saved slots in the same way.
            for (int i = 0; i < saveModel.PlayerInventory.QuickSlotsInventorySaveModel.SlotAmount; i++) {
                var slotData = saveModel.PlayerInventory.QuickSlotsInventorySaveModel.Slots[i].PlacedItem;
                if (slotData != null)
                    _player.InventoryController.PlayerInventory.QuickSlots.Slots[i].PlacedItem = ItemHolderFactory.GetItem(slotData);
            }

            for (int i = 0; i < saveModel.PlayerInventory.EquipmentInventorySaveModel.SlotAmount; i++) {
                var slotData = saveModel.PlayerInventory.EquipmentInventorySaveModel.Slots[i].PlacedItem;
                if (slotData != null)
                    _player.InventoryController.PlayerInventory.EquipmentInventory.Slots[i].PlacedItem = ItemHolderFactory.GetItem(slotData);
            }
            
            // Resumes only when an item name was saved, parsing the start-time text that GetModel
            // wrote.
            if (!string.IsNullOrEmpty(saveModel.CurrentCraft.ItemName))
                _player.CraftController.ResumeOldCraft(saveModel.CurrentCraft.ItemName, saveModel.CurrentCraft.ItemAmount,
                    DateTime.Parse(saveModel.CurrentCraft.StartCraftTime), 1f);

            List<string> learnedBlueprints = new List<string>();
            // A missing blueprint list or a missing item list yields an empty list, so
            // SetLearnedBlueprints is still called and receives no names.
            if (saveModel.LearnedBlueprints != null && saveModel.LearnedBlueprints.Items != null) {
                foreach (var itemBaseSaveModel in saveModel.LearnedBlueprints.Items)
                    learnedBlueprints.Add(itemBaseSaveModel.ItemName);
            }
            _player.PlayerStatsController.BlueprintsData.SetLearnedBlueprints(learnedBlueprints);

            
        }

    }
}
