/*
 * Lists the player's upgradable stats in a grid. On initialization it creates one
 * UpgradableStatView per stat and keeps them in a list so UpdateStats can redraw each row in
 * place. It also wires the close button and makes the grid visible. The stat collection is read
 * once here, so a stat added later gets no row.
 */
using Assets.Scripts.Models.PlayerStats;
using Assets.Scripts.UI.GameUi.GameWidgets;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameDialogs
{
    public class UiCharacterStatsDialogView : UiBaseDialogView
    {
        public GameObject StatsCategoryButton;
        public UIGrid StatsGridPlacer;
        public GameObject StatItemPrefab;
        public GameObject CloseWindowButton;

        /// <summary>
        /// One row per upgradable stat, in the order the stat collection enumerates.
        /// </summary>
        private List<UpgradableStatView> _statViews;

        protected override void OnInitialize()
        {
            InitStats();

            UIEventListener.Get(CloseWindowButton).onClick += OnCloseClicked;

            // The handler ignores its argument, so null is passed; this shows the stat grid on
            // open.
            OnStatsClicked(null);
        }

        private void InitStats()
        {
            _statViews = new List<UpgradableStatView>();

            var stats = GameManager.LevelManager.Player.PlayerStatsController.Skills.UpgradableStats;

            foreach (var stat in stats)
            {
                var statGo = Instantiate(StatItemPrefab);
                // Setting transform.parent keeps the object's world scale, so local scale is reset
                // to one right after to undo any scaling from the grid.
                statGo.transform.parent = StatsGridPlacer.transform;
                statGo.transform.localScale = Vector3.one;
                var statView = statGo.GetComponent<UpgradableStatView>();
                // Each row draws itself once here; later redraws go through UpdateStats.
                statView.Initialize(stat.Value);
                _statViews.Add(statView);
            }

            // Lays the rows out only after all of them exist.
            StatsGridPlacer.Reposition();
        }

        private void UpdateStats()
        {
            foreach (var statView in _statViews)
            {
                statView.UpdateView();
            }
        }

        private void OnStatsClicked(GameObject go)
        {
            StatsGridPlacer.gameObject.SetActive(true);
        }

        private void OnCloseClicked(GameObject go)
        {
            Close();
        }
    }
}
