/*
 * Death dialog with two ways back into play: loading the last save, or paying 150 coins to respawn
 * on the spot with partly restored stats. A paid respawn restores the previous screen mode, clears
 * the dead flag, refills stats, locks movement and starts the camera respawn animation, then
 * closes. Without enough coins, only a log message appears and the dialog stays open.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameDialogs
{
    public class UiDeadView : UiBaseDialogView
    {
        public GameObject LoadLastSaveButton;
        public GameObject RespawnNowButton;

        protected override void OnInitialize()
        {
            UIEventListener.Get(LoadLastSaveButton).onClick += OnLoadClicked;
            UIEventListener.Get(RespawnNowButton).onClick += OnRespawnNowClicked;
        }

        private void OnRespawnNowClicked(GameObject go)
        {
            var player = GameManager.LevelManager.Player;

            // The boolean from PayPrice picks the branch; on false nothing about the player
            // changes.
            if (GameManager.GameMoney.PayPrice(150))
            {
                player.PlayerUiController.GameScreenView.SetScreenMode(player.PlayerUiController.GameScreenView.PreviousScreenMode);

                player.PlayerStatsController.IsDead = false;
                RecoverStats(player);
                player.PlayerMovementController.Locked = true;
                player.PlayerCameraFxController.ShowRespawnAnimation();
                Close();
            }
            else
                player.PlayerUiController.ShowLogText(Localization.Get("ui-not_enough_coins"));
        }

        private void RecoverStats(PlayerViewController player)
        {
            var playerStats = player.PlayerStatsController;
            // The top-ups below pass a difference to UpdateStat, so health here gets 50 added
            // regardless of its current value.
            playerStats.Health.UpdateStat(50);

            // Infection, hunger and oxygen are only raised to a floor: e.g. hunger 20 gets 30
            // added to reach 50, while hunger 70 is left as is.
            if (playerStats.Infection.CurrentValue < 10)
                playerStats.Infection.UpdateStat(10 - playerStats.Infection.CurrentValue);

            if (playerStats.Hunger.CurrentValue < 50)
                playerStats.Hunger.UpdateStat(50 - playerStats.Hunger.CurrentValue);

            if (playerStats.O2Level.CurrentValue < 50)
                playerStats.O2Level.UpdateStat(50 - playerStats.O2Level.CurrentValue);
        }

        private void OnLoadClicked(GameObject go)
        {
            // The loader screen goes up before LoadGame starts; then the current screen and this
            // dialog close.
            GameManager.DisplayManager.LoaderScreen.Show();
            GameManager.DisplayManager.LoaderScreen.ShowPlayerId(GameManager.GameServerApi.User.UserName);
            GameManager.DataManager.SaveLoadManager.LoadGame();
            CurrentScreen.Close();
            Close();
        }

        private void CloseWindow(GameObject go)
        {
            Close();
        }
    }
}
