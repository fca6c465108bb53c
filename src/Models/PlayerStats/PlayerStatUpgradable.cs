/*
 * Holds one upgradable skill: its display data, point range and level table read from JSON, plus
 * its current points. AddPoints raises the points, caps them at MaxValue, and moves CurrentLevel
 * when the new value falls in another level, notifying NewLevelWasReached subscribers.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.PlayerStats {
    public class PlayerStatUpgradable  {

        public string StatName;
        public string StatNameLocalized;
        public string StatIcon;
        public float MinValue;
        public float MaxValue;
        public float DefaultValue;
        public float CurrentValue;

        public StatLevel CurrentLevel;
        public List<StatLevel> LevelsData;

        /// <summary>
        /// Invoked with this stat when AddPoints moves it to another level; with no subscribers
        /// nothing happens.
        /// </summary>
        public Action<PlayerStatUpgradable> NewLevelWasReached;
        
        public void Initialize(JSONObject statJson) {
            StatName = statJson["name"].str;
            StatNameLocalized = statJson["localized_name"].str;
            StatIcon = statJson["icon"].str;
            MinValue = statJson["min_value"].n;
            DefaultValue = statJson["default_value"].n;

            
            LevelsData = new List<StatLevel>();
            List<float> levelsListData = MyJsonHelper.GetListFloatField(statJson, "levels");
            // Each "levels" entry is a level's upper bound; its lower bound is the previous entry,
            // and the first level starts at MinValue. MaxValue ends as the last entry. Example:
            // MinValue 0 and levels [10, 30] give level 0 over 0–10 (10 points), level 1 over
            // 10–30 (20 points), and MaxValue 30. An empty list leaves CurrentLevel null and
            // MaxValue at 0.
            float prevLevelValue = MinValue;
            for (var i = 0; i < levelsListData.Count; i++) {
                StatLevel statLevel = new StatLevel();
                statLevel.LevelId = i;
                statLevel.MinPointsValue = prevLevelValue;
                statLevel.MaxPointsValue = levelsListData[i];
                statLevel.PointsCount = statLevel.MaxPointsValue - statLevel.MinPointsValue;
                LevelsData.Add(statLevel);
                prevLevelValue = levelsListData[i];         
                if (i == 0)
                    CurrentLevel = statLevel;
                MaxValue = levelsListData[i];
            }
            CurrentValue = DefaultValue;
        }

        /// <summary>
        /// Only the upper bound is capped. The search stops at the first level that holds the value
        /// and differs from the current one. Example with the table above: 8 plus 5 gives 13, which
        /// lands in level 1.
        /// </summary>
        public void AddPoints(float points) {
            CurrentValue += points;
            if (CurrentValue > MaxValue)
                CurrentValue = MaxValue;
            foreach (var levelData in LevelsData) {
                if (levelData.IsValueInLevel(CurrentValue) && CurrentLevel != levelData) {
                    CurrentLevel = levelData;
                    SendNewLevelEvent();
                    break;
                }
            }
        }

        /// <summary>
        /// The fraction through the current level: a value of 15 in the 10–30 level gives (15 − 10)
        /// / 20 = 0.25.
        /// </summary>
        public float GetProgressToNextLevel() {
            return (CurrentValue - CurrentLevel.MinPointsValue) / (CurrentLevel.PointsCount);
        }

        /// <summary>
        /// Divides by MaxValue: with MinValue 0 and MaxValue 30, a value of 15 gives 0.5.
        /// </summary>
        public float GetProgressToMax() {
            return (CurrentValue - MinValue) / (MaxValue);
        }

        
        private void SendNewLevelEvent() {
            NewLevelWasReached?.Invoke(this);
        }
    }
}
