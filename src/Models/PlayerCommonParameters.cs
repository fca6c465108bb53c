/*
 * Loads player start settings from the PlayerInitialData reference, parsed as JSON. It reads the
 * default learned blueprints, and from its common_parameters object the energy recovery speeds,
 * start and common cycle times and start day. Initialize must run before any property is read,
 * since all of them start unset.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.GameWorldData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models
{
    public class PlayerCommonParameters
    {
        
        public List<string> DefaultBlueprints { get; private set; }
        public float EnergyRecoverySpeed { get; private set; }
        public float EnergyRecoverySpeedOnBed { get; private set; }
        public float StartGameCycleTime { get; private set; }
        public float CommonGameCycleTime { get; private set; }
        public int StartGameDay { get; private set; }

        
        public void Initialize(GameManager gameManager)
        {

            var gameSettings = gameManager.ReferencesManager.References["PlayerInitialData"];

            var json = new JSONObject(gameSettings, -2, false, false);
            DefaultBlueprints = MyJsonHelper.GetListStringField(json, "default_learned_blueprints");
            var commonParams = json["common_parameters"];

            EnergyRecoverySpeed = commonParams["energy_recovery_speed"].n;
            EnergyRecoverySpeedOnBed = commonParams["energy_recovery_speed_on_bed"].n;
            StartGameCycleTime = commonParams["start_game_cycle_time"].n;
            // Only the start day has a fallback, 118, when the field is missing; the other
            // parameters are read directly.
            StartGameDay = MyJsonHelper.GetIntField(commonParams, "StartGameDay", 118);
            CommonGameCycleTime = commonParams["common_game_cycle_time"].n;
        }
    }
}
