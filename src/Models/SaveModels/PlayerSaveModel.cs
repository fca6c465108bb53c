/*
 * Saves and restores the player's state: save version, bed flag, clock, logout time, play time,
 * last air drop day, scene, position, rotation, stats, skills, current craft, inventory and
 * learned blueprints. Most fields fall back to defaults when missing, but the inventory and
 * learned blueprints are read directly from their fields. The current craft is stored under the
 * SavedCraft key.
 */
using Assets.Scripts.Tools.WorkWithFiles;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels
{
    public class PlayerSaveModel
    {
        public int SaveVersion;

        public bool OnBed;

        public float CurrentCycleTime;
        public int CurrentGameDay;

        public DateTime LogoutTs;
        public int TotalSecondsPlayed;
        public int LastAirDropDay;

        public string CurrentScene;
        public Vector3 Position;
        public Vector3 Rotation;

        public Dictionary<string, float> Stats;
        public Dictionary<string, float> Skills;

        public CurrentCraftSaveModel CurrentCraft;
        public PlayerInventorySaveModel PlayerInventory;

        public ListItemBaseSaveModel LearnedBlueprints;

        public PlayerSaveModel(JSONObject jsonObj)
        {
            // Defaults when missing: version 1, not on bed, scene SmallIsland, cycle time 450, day
            // 122, and zero for play time and air drop day.
            SaveVersion = MyJsonHelper.GetIntField(jsonObj, "SaveVersion", 1);

            OnBed = MyJsonHelper.GetBoolField(jsonObj, "OnBed", false);

            CurrentScene = MyJsonHelper.GetStringField(jsonObj, "CurrentScene", "SmallIsland");
            CurrentCycleTime = MyJsonHelper.GetFloatField(jsonObj, "CurrentCycleTime", 450f);
            CurrentGameDay = MyJsonHelper.GetIntField(jsonObj, "CurrentGameDay", 122);
            // A missing logout time becomes the moment of loading. The value is written with
            // ToString and parsed with DateTime.Parse, both in the current culture.
            LogoutTs = DateTime.Parse(MyJsonHelper.GetStringField(jsonObj, "LogoutTs", DateTime.Now.ToString()));
            TotalSecondsPlayed = MyJsonHelper.GetIntField(jsonObj, "TotalSecondsPlayed", 0);
            LastAirDropDay = MyJsonHelper.GetIntField(jsonObj, "LastAirDropDay", 0);
            Position = MyJsonHelper.GetVector3Field(jsonObj, "Position");
            Rotation = MyJsonHelper.GetVector3Field(jsonObj, "Rotation");
            Stats = MyJsonHelper.GetDictStringFloat(jsonObj, "Stats");
            Skills = MyJsonHelper.GetDictStringFloat(jsonObj, "Skills");
            // A save without SavedCraft gets an empty current craft.
            CurrentCraft = !jsonObj.HasField("SavedCraft")
                ? new CurrentCraftSaveModel()
                : new CurrentCraftSaveModel(jsonObj["SavedCraft"]);
            PlayerInventory = new PlayerInventorySaveModel(jsonObj["PlayerInventory"]);
            LearnedBlueprints = new ListItemBaseSaveModel(jsonObj["LearnedBlueprints"]);
        }

        /// <summary>
        /// Leaves CurrentCraft, PlayerInventory and LearnedBlueprints null; GetSerializedJson calls
        /// each of them, so they must be set first.
        /// </summary>
        public PlayerSaveModel()
        {
        }

        public JSONObject GetSerializedJson()
        {
            var ans = new JSONObject();

            ans.AddField("SaveVersion", SaveVersion);

            ans.AddField("OnBed", OnBed);

            ans.AddField("CurrentCycleTime", CurrentCycleTime);
            ans.AddField("CurrentGameDay", CurrentGameDay);
            ans.AddField("LogoutTs", LogoutTs.ToString());
            ans.AddField("TotalSecondsPlayed", TotalSecondsPlayed);
            ans.AddField("LastAirDropDay", LastAirDropDay);
            ans.AddField("CurrentScene", CurrentScene);
            MyJsonHelper.AddVector3(ans, Position, "Position");
            MyJsonHelper.AddVector3(ans, Rotation, "Rotation");
            MyJsonHelper.AddDictionaryStringFloat(ans, Stats, "Stats");
            MyJsonHelper.AddDictionaryStringFloat(ans, Skills, "Skills");
            ans.AddField("SavedCraft", CurrentCraft.GetSerializedJson());
            ans.AddField("PlayerInventory", PlayerInventory.GetSerializedJson());
            ans.AddField("LearnedBlueprints", LearnedBlueprints.GetSerializedJson());

            return ans;
        }
    }
}
