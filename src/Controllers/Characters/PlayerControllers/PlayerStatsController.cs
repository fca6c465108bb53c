/*
 * Holds the player's survival stats and advances them over time. InitializeStats builds every stat
 * from the main_stats object of the PlayerStats reference JSON and keeps five named shortcuts for
 * the stats used most. UpdateMainPlayerStats is the per-frame driver: it ticks decay, moves
 * O2Level by the underwater flag, applies health loss from empty stats, and then either triggers
 * death or runs slow healing. The sleep and death states set here also lock movement and switch
 * HUD screen modes on the player view, and IsPlayerActive reads them.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.CharacterModelData;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.PlayerStats;
using Assets.Scripts.Tools.WorkWithFiles;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    public class PlayerStatsController
    {
        public DateTime StartGameTime { get; set; }

        public TimeSpan TimeDiffSinceLastLogin { get; set; }

        public int TotalSecondsPlayed { get; set; }

        public CharacterBlueprintsData BlueprintsData { get; protected set; }

        public int LastAirDropDay { get; set; }

        public int TotalInGameDays { get; set; }

        public PlayerSkillsController Skills;

        public PlayerRatingsRuntimeController Ratings;

        public Dictionary<string, PlayerStatChanging> Stats;
        public PlayerStatChanging Health;
        public PlayerStatChanging Hunger;
        public PlayerStatChanging Thirst;
        public PlayerStatChanging Infection;
        public PlayerStatChanging O2Level;

        private GameManager _gameManager;
        private PlayerViewController _player;

        public bool IsDead { get; set; }

        public bool IsUnderWater { get; set; }

        public bool IsSleeping { get; private set; }

        /// <summary>
        /// _player must be read from LevelManager before InitializeStats runs, because stat loading
        /// reaches the reference data through _player.GameManager, so the level's player must
        /// already exist when this is constructed.
        /// </summary>
        public PlayerStatsController(GameManager gameManager)
        {
            _gameManager = gameManager;
            _player = _gameManager.LevelManager.Player;
            Skills = new PlayerSkillsController(_gameManager);
            Ratings = new PlayerRatingsRuntimeController();
            BlueprintsData = new CharacterBlueprintsData();

            InitializeStats();
        }

        private void InitializeStats()
        {
            Stats = new Dictionary<string, PlayerStatChanging>();
            JSONObject jsonObject = new JSONObject(_player.GameManager.ReferencesManager.References["PlayerStats"]);
            // Each key of main_stats becomes one stat, initialized from its own JSON value.
            Dictionary<string, JSONObject> mainStatsDict = MyJsonHelper.ConvertToDictStringObject(jsonObject["main_stats"]);
            foreach (KeyValuePair<string, JSONObject> item in mainStatsDict)
            {
                Stats[item.Key] = new PlayerStatChanging();
                Stats[item.Key].Initialize(item.Value);
            }
            // These lookups throw KeyNotFoundException if main_stats lacks any of the five names,
            // so the reference JSON must define Health, Hunger, Thirst, Infection and O2Level.
            Health = Stats["Health"];
            Hunger = Stats["Hunger"];
            Thirst = Stats["Thirst"];
            Infection = Stats["Infection"];
            O2Level = Stats["O2Level"];
        }

        public void ItemUsed(ItemConsumable item)
        {
            Stats["Hunger"].UpdateStat(item.HungerEffect);
            Stats["Thirst"].UpdateStat(item.ThirstEffect);
            Stats["Health"].UpdateStat(item.HealthEffect);
            // The item's EnergyEffect is applied to the Infection stat.
            Stats["Infection"].UpdateStat(item.EnergyEffect);
            // Only healing items train Medical, at 5% of the effect: HealthEffect 20 adds 1 point.
            if (item.HealthEffect > 0)
                Skills.UpgradableStats["Medical"].AddPoints(item.HealthEffect * 0.05f);
        }

        public void UpdateMainPlayerStats(float deltaTime)
        {
            #region updating main stats
            Infection.UpdateOnTime(deltaTime);
            Hunger.UpdateOnTime(deltaTime);
            Thirst.UpdateOnTime(deltaTime);

            // O2Level drains 4 and refills 8 per unit of deltaTime. The bound is only enforced on
            // the call after it is crossed, so for one frame the value can sit slightly below 0 or
            // above 100 before being snapped back.
            if (_player.PlayerStatsController.IsUnderWater)
            {
                if (O2Level.CurrentValue > 0)
                    O2Level.CurrentValue -= deltaTime * 4;
                else
                    O2Level.CurrentValue = 0;
            }
            else
            {
                if (O2Level.CurrentValue < 100)
                    O2Level.CurrentValue += deltaTime * 8;
                else
                    O2Level.CurrentValue = 100;
            }
            #endregion

            #region processing health loss

            // this variable shows that during current frame health was changed by external factors
            bool healthChangedByFactors = false;
            // Drain rates are fractions of MaxValue per 60 units of deltaTime. With deltaTime in
            // seconds and MaxValue 100, empty hunger costs 10 health a minute, empty thirst 5, and
            // no oxygen 400, which empties health in 15 seconds. The drains stack when several
            // stats are empty.
            if (Hunger.CurrentValue <= 0)
            {
                Stats["Health"].UpdateStat(-(deltaTime * Health.MaxValue * 0.1f / 60));
                healthChangedByFactors = true;
            }
            if (Thirst.CurrentValue <= 0)
            {
                Stats["Health"].UpdateStat(-(deltaTime * Health.MaxValue * 0.05f / 60));
                healthChangedByFactors = true;
            }
            if (O2Level.CurrentValue <= 0)
            {
                Stats["Health"].UpdateStat(-(deltaTime * Health.MaxValue * 4 / 60));
                healthChangedByFactors = true;
            }
            // Unlike MakeDamage, this does not check IsDead, so ProcessDeath runs again on every
            // call while health stays at or below zero.
            if (Health.CurrentValue <= 0)
            {
                ProcessDeath();
                return; // if player died there is no any other sense to update something
            }
            // Natural healing runs only in frames with no drain above. For example, Strength
            // progress 0.5 and Medical 0.25 give a threshold of 5 + 10 = 15, so health heals only
            // while under 15, at 2 + 8 * 0.25 = 4 per unit of deltaTime.
            if (!healthChangedByFactors && Health.CurrentValue < 50 && !_player.PlayerStatsController.IsDead)
            {
                float healthToCare = Skills.Strength.GetProgressToMax() * 10 + Skills.Medical.GetProgressToMax() * 40;
                if (Health.CurrentValue < healthToCare)
                    Stats["Health"].UpdateStat(deltaTime * (2 + 8 * Skills.Medical.GetProgressToMax()));
            }

            #endregion
        }
    
        /// <summary>
        /// Adds the elapsed seconds times the recovery speed to Infection, so 600 seconds at speed
        /// 0.1 adds 60. The onBed flag only selects the bed speed from the common parameters.
        /// </summary>
        public void RefreshPlayerEnergy(TimeSpan timeSinceLastLogout, bool onBed)
        {
            PlayerCommonParameters commonParameters = _gameManager.DataManager.CommonParameters;
            float energyRecoverySpeed = commonParameters.EnergyRecoverySpeed;
            if (onBed)
                energyRecoverySpeed = commonParameters.EnergyRecoverySpeedOnBed;

            Infection.UpdateStat((float)timeSinceLastLogout.TotalSeconds * energyRecoverySpeed);
        }

        /// Checks if player is sleeping, but his energy is fully recovered and he can stand up
        public bool CheckSleepCondition()
        {
            // Returns true only while still sleeping. On waking it restores the previous screen
            // mode, unlocks movement and returns false in the same call.
            if (IsSleeping)
            {
                if (Infection.CurrentValue < 95)
                {
                    IsSleeping = false;
                    _player.PlayerUiController.GameScreenView.SwitchToPreviousScreenMode();
                    _player.PlayerMovementController.Locked = false;
                }
                else
                    return true;
            }
            return false;
        }

        public bool CheckIfFellAsleep()
        {
            // Returns true on every call while Infection is at 100 or more, and each such call
            // sets the sleep screen mode and shows the dialog again.
            if (Infection.CurrentValue >= 100)
            {
                IsSleeping = true;
                _player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Sleep");
                _player.PlayerMovementController.Locked = true;
                _gameManager.DisplayManager.ShowDialogView("FellAsleepDialog");
                return true;
            }
            return false;
        }

        public void MakeDamage(float damage)
        {
            // Feedback and damage apply only while health is positive.
            if (Health.CurrentValue > 0)
            {
                _player.PlayerCameraFxController.CameraShaking.Shake();
                _gameManager.SoundManager.PlayGameFx("player_hurt");
                _player.PlayerUiController.ShowDamageEffect();
                Stats["Health"].UpdateStat(-damage);
            }
            // The IsDead check makes death processing happen once through this path, even when
            // more hits arrive at zero health.
            if (Health.CurrentValue <= 0 && !IsDead)
                ProcessDeath();
        }

        public void ProcessDeath()
        {
            IsDead = true;
            if (IsUnderWater)
                _gameManager.SoundManager.StopGameFx("underwater_sounds", 0);
            _player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Death");
            _player.PlayerMovementController.Locked = true;
            _player.PlayerCameraFxController.ShowDeathAnimation();
        }

        public bool IsPlayerActive()
        {
            // The checks short-circuit and two of them change sleep state, UI and the movement
            // lock, so calling this has side effects. While the player is asleep CheckIfFellAsleep
            // is skipped, and right after waking it is checked with Infection already under 95.
            if (IsDead || CheckSleepCondition() || CheckIfFellAsleep())
                return false;

            return true;
        }
    }
}
