/*
 * Draws an on-screen joystick from touch positions sent by the player's input controller. The
 * first touch while the joystick is hidden places its base there. Later positions move the thumb
 * relative to that base, clamped to a 100-unit radius. A null position or locked movement hides
 * the joystick.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class UiJoystickController : MonoBehaviour
    {
        public Transform ThumbSpriteTransform;

        private Transform _cachedTransform;
        private GameObject _cachedGameObject;
        private PlayerMovementController _playerMovementController;

        private float _pixelSizeAdj;
        private float _maxThumbDelta;
        private float _maxThumbDeltaSqr;

        //========================================================================

        public void Init(GameManager gameManager)
        {
            _cachedTransform = transform;
            _cachedGameObject = gameObject;
            _playerMovementController = gameManager.LevelManager.Player.PlayerMovementController;
            gameManager.LevelManager.Player.InputController.OnJoystickPositionChangedEvent += OnJoystickMove;
            // Scale from screen pixels to UI units.
            _pixelSizeAdj = gameManager.DisplayManager.UIRoot.pixelSizeAdjustment;

            _maxThumbDelta = 100;
            // The squared radius lets the clamp compare sqrMagnitude without a square root.
            _maxThumbDeltaSqr = _maxThumbDelta * _maxThumbDelta;
        }

        private void OnJoystickMove(Vector2? touchPosition)
        {
            if (touchPosition.HasValue && !_playerMovementController.Locked)
            {
                Vector2 isPos = touchPosition.Value;

                //Simply convert from screen to old style
                isPos.x = (isPos.x - Screen.width / 2f) * _pixelSizeAdj;
                // Positions are measured from the screen center and scaled; on a 1920 by 1080
                // screen with scale 1, a touch at (1160, 540) becomes (200, 0).
                isPos.y = (isPos.y - Screen.height / 2f) * _pixelSizeAdj;

                if (!_cachedGameObject.activeSelf)
                {
                    //Если отображения джойстика нет, то создаем его и задаем "начало координат"
                    _cachedTransform.localPosition = new Vector3(isPos.x, isPos.y, 0);
                    ThumbSpriteTransform.localPosition = Vector3.zero;
                    _cachedGameObject.SetActive(true);
                }
                else
                {
                    Vector3 finishThumbPos = ThumbSpriteTransform.localPosition;
                    finishThumbPos.x = (isPos.x - _cachedTransform.localPosition.x);
                    finishThumbPos.y = (isPos.y - _cachedTransform.localPosition.y);

                    // An offset of (200, 0) has a squared length of 40000, above 10000, so it is
                    // cut to (100, 0) in the same direction.
                    if (finishThumbPos.sqrMagnitude > _maxThumbDeltaSqr) finishThumbPos = finishThumbPos.normalized * _maxThumbDelta;
                    ThumbSpriteTransform.localPosition = finishThumbPos;
                }
            }
            else
            {
                // Because the object is deactivated, the next touch places a new base.
                _cachedGameObject.SetActive(false);
            }
        }
    }
}
