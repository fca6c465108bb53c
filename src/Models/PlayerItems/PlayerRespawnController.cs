/*
 * Moves the player to a respawn point, at most once per 120 seconds of wall-clock time. Initialize
 * caches the level's player and a scene object named RespawnPosition. A successful Respawn records
 * the time, takes the player out of any car and teleports them to that object. If that object was
 * not found, it uses a fixed local position instead.
 */
using System;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems
{
    public class PlayerRespawnController : MonoBehaviour
    {
        /// <summary>
        /// Starts as DateTime.MinValue, so the first call to Respawn always passes the cooldown.
        /// </summary>
        private DateTime _lastRespawnTime;
        private GameObject _respawnPosition;
        private PlayerViewController _player;

        public void Initialize(GameManager gameManager)
        {
            _player = gameManager.LevelManager.Player;
            _respawnPosition = GameObject.Find("RespawnPosition");
        }

        public void Respawn()
        {
            var ts = DateTime.Now.Subtract(_lastRespawnTime);
            if (ts.TotalSeconds > 120)
            {
                _lastRespawnTime = DateTime.Now;

                // The player exits the car before being moved, so the player leaves the car behind
                // rather than being moved while still in it.
                if (_player.WorldInteractionController.CarController != null)
                    _player.WorldInteractionController.ExitCar();

                if (_respawnPosition != null) _player.CachedTransform.position = _respawnPosition.transform.position;
                else
                    _player.CachedTransform.localPosition = new Vector3(940f, 16f, 860f);
            }
            else
            {
                // Rounds the remaining wait up: 45.3 seconds after the last respawn leaves 74.7,
                // which is shown as 75.
                var logText = string.Format(Localization.Get("respawn_time_info"), Mathf.CeilToInt((float) (120 - ts.TotalSeconds)));
                _player.PlayerUiController.ShowLogText(logText);
            }
        }
    }
}
