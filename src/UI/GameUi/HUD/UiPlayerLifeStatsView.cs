/*
 * Binds each life-stat view to a stat from the player's stats controller, and binds the oxygen
 * view to the player itself.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class UiPlayerLifeStatsView : UiBaseWidget
    {
        public UiChangingStatView HealthView;
        public UiChangingStatView HungerView;
        public UiChangingStatView ThirstView;
        public UiChangingStatView SleepView;
        public UiOxygenLevelView OxygenLevelView;

        protected override void OnInitialize()
        {
            PlayerViewController player = GameManager.LevelManager.Player;
            HealthView.Init(player.PlayerStatsController.Health);
            HungerView.Init(player.PlayerStatsController.Hunger);
            ThirstView.Init(player.PlayerStatsController.Thirst);
            SleepView.Init(player.PlayerStatsController.Infection);
            OxygenLevelView.Init(player);
        }
    }
}
