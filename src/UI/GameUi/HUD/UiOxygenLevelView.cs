/*
 * Shows the player's oxygen readout only while the O2 value is below 100, and hides the root
 * object otherwise. Update does nothing until Init supplies the player.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.PlayerStats;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class UiOxygenLevelView : MonoBehaviour
    {
        public GameObject RootObj;
        public UILabel O2LevelLabel;
        public UISprite StateSprite;

        private PlayerViewController _playerViewController;
        private bool _enabled;

        public void Init(PlayerViewController playerVC)
        {
            _playerViewController = playerVC;
            _enabled = false;
            RootObj.SetActive(false);
        }

        void Update()
        {
            if (_playerViewController == null) return;

            PlayerStatChanging o2Level = _playerViewController.PlayerStatsController.O2Level;
            if (o2Level.CurrentValue < 100)
            {
                // The _enabled flag means SetActive is called only when visibility changes, not
                // every frame.
                if (!_enabled)
                {
                    _enabled = true;
                    RootObj.SetActive(true);
                }
                // At 45 out of a maximum of 100, the label reads "45 / 100" and the fill is 0.45.
                O2LevelLabel.text = o2Level.CurrentValue.ToString("0") + " / " + o2Level.MaxValue.ToString("0");
                StateSprite.fillAmount = o2Level.CurrentValue / o2Level.MaxValue;
            }
            else if (_enabled)
            {
                _enabled = false;
                RootObj.SetActive(false);
            }
        }
    }
}
