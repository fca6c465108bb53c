/*
 * Places and rotates a player marker over a map texture every frame, using the player's world
 * position and heading. The scale is derived once from the UI root height.
 */
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class UiMapViewDialog : UiBaseDialogView
    {
        public UITexture MapTexture;
        public GameObject PlayersPoint;
        public GameObject CloseButton;

        private Vector3 _playerWorldPoint;
        private Vector2 _playerOnMapPoint;

        private int _textureSizeXhalf;
        private int _textureSizeYhalf;

        protected override void OnInitialize()
        {
            // onPress fires on both press and release, but the handler ignores the state, so the
            // first press already closes the dialog.
            UIEventListener.Get(CloseButton.gameObject).onPress += CloseButtonPressed;
            int height = UIRoot.list[0].manualHeight/2;
            int sizeTexture = height - 100;

            // The half size is half the manual height minus 100, times 0.76. For example,
            // manualHeight 1080 gives 540, then 440, then 334.
            _textureSizeXhalf = Mathf.RoundToInt(sizeTexture*0.76f);
            _textureSizeYhalf = Mathf.RoundToInt(sizeTexture * 0.76f);

            _playerWorldPoint = GameManager.LevelManager.Player.CachedTransform.position;
            PlayersPoint.transform.localEulerAngles = new Vector3(0, 0, -GameManager.LevelManager.Player.CachedTransform.rotation.eulerAngles.y);
            

        }

        private void CloseButtonPressed(GameObject go, bool state)
        {
            Close();
        }

        private void Update()
        {
            if (!Initialized) return;

            PlayersPoint.transform.localEulerAngles = new Vector3(0, 0,-GameManager.LevelManager.Player.CachedTransform.rotation.eulerAngles.y);

            // World x and z are divided by 3826 and scaled by the half size. With a half size of
            // 334, x 1913 places the marker at 167.
            _playerOnMapPoint = new Vector2((GameManager.LevelManager.Player.CachedTransform.position.x/3826)*_textureSizeXhalf,
                (GameManager.LevelManager.Player.CachedTransform.position.z/(float) 3826)*_textureSizeYhalf);

            PlayersPoint.transform.localPosition = _playerOnMapPoint;
        }
    }
}
