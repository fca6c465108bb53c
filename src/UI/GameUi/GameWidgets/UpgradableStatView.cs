/*
 * Row widget for one upgradable player stat, showing its icon, localized name, level, points
 * against the level's maximum and a fill bar. Initialize stores the stat and draws once;
 * UpdateView redraws from the stat's current values each time it is called.
 */
using Assets.Scripts.Models.PlayerStats;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameWidgets
{
    public class UpgradableStatView : MonoBehaviour
    {
        public UISprite StatIcon;
        public UILabel StatTitle;
        public UILabel StatLevelInfo;
        public UILabel StatProgressInfo;
        public UISprite StatProgressSprite;

        private PlayerStatUpgradable _stat;

        public void Initialize(PlayerStatUpgradable stat)
        {
            _stat = stat;
            UpdateView();
        }

        public void UpdateView()
        {
            StatIcon.spriteName = _stat.StatIcon;
            StatTitle.text = Localization.Get(_stat.StatNameLocalized);
            // LevelId is zero-based, so LevelId 0 shows as level 1.
            StatLevelInfo.text = Localization.Get("ui-level") + " " + (_stat.CurrentLevel.LevelId + 1);
            StatProgressInfo.text = GetStatProgressString();
            StatProgressSprite.fillAmount = _stat.GetProgressToNextLevel();
        }

        private string GetStatProgressString()
        {
            // The "0" format rounds to whole numbers, e.g. 37.6 of 100 shows as "38/100".
            return _stat.CurrentValue.ToString("0") + "/" + _stat.CurrentLevel.MaxPointsValue.ToString("0");
        }
    }
}
