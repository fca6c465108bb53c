/*
 * Fishing widget that moves and tints a position sprite along a bar, and hides itself once the
 * player is under water.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class UiFishingWidget : UiBaseWidget
    {
        public UILabel DescrLabel;
        public UISprite PosSprite;
        public Color AcceptColor;
        public Color WrongColor;

        private Transform _spriteTransform;
        private PlayerViewController _playerViewController;
        private bool _isInitialized;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _playerViewController = GameManager.LevelManager.Player;
            Disable();
            _spriteTransform = PosSprite.gameObject.transform;
            _isInitialized = true;
        }

        public void SetSpritePos(float pos)
        {
            // Values are clamped to the range -1 to 1, so the sprite stays within 140 units of the
            // centre. For example, pos 0.5 gives x 70 and a colour halfway between AcceptColor and
            // WrongColor, while -3 becomes -1, giving x -140 and pure WrongColor.
            if (pos < -1) pos = -1;
            if (pos > 1) pos = 1;
            _spriteTransform.localPosition = new Vector3(pos*140, 0, 0);
            PosSprite.color = Color.Lerp(AcceptColor, WrongColor, Mathf.Abs(pos));
        }

        private void Update()
        {
            if(_isInitialized)
            if (_playerViewController.PlayerStatsController.IsUnderWater && Root.activeSelf)
            {
                Disable();
            }
        }
    }
}
