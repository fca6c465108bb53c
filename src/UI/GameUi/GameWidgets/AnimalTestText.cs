/*
 * Keeps a label floating over a target object. Each frame it projects the target through the
 * player camera and moves the label in UI space, hiding it while the target is off screen or
 * behind the camera.
 */
using UnityEngine;
using Assets.Scripts.Controllers;

namespace Assets.Scripts.UI.GameUi.GameWidgets
{
    public class AnimalTestText : MonoBehaviour
    {
        public GameManager GameManager;

        public GameObject TargetGo;

        private GameManager _gameManager;

        UILabel Label;

        private float height;
        private float width;

        // Use this for initialization
        void Start()
        {
            _gameManager = GameManager.GetComponent<GameManager>();
            Label = GetComponent<UILabel>();
            // Screen size is read only once, here. Every later frame uses these values for both
            // the bounds check and the aspect ratio.
            width = Screen.width;
            height = Screen.height;
        }
        void Update()
        {
            if (TargetGo != null && GameManager != null && Label != null)
            {


                float aspect = width / height;
                Vector3 screenPoint = _gameManager.LevelManager.Player.PlayerCameraFxController.PlayerCamera.WorldToScreenPoint(TargetGo.transform.position);
                if ((screenPoint.x < 0 || screenPoint.y < 0) || (screenPoint.x > width || screenPoint.y > height) || screenPoint.z < 0)
                {
                    Label.enabled = false;
                }
                else
                {
                    Label.enabled = true;
                    float xRPoint = screenPoint.x / width;
                    float yRPoint = screenPoint.y / height;
                    float halfPanelHeight = UIRoot.list[0].activeHeight / 2;
                    float halfPanelWidth = halfPanelHeight * aspect;

                    // Normalized screen coordinates are lerped across the UI root's active height
                    // and the matching width. With a 1920 by 1080 screen and activeHeight 720, the
                    // half sizes are 360 and 640. A screen point of (960, 540) then maps to (0,
                    // 0), and the offset below moves it to (0, 100).
                    Vector2 point = new Vector2(Mathf.Lerp(-halfPanelWidth, halfPanelWidth, xRPoint),
                        Mathf.Lerp(-halfPanelHeight, halfPanelHeight, yRPoint));
                    point = point + new Vector2(0, 100);

                    Label.gameObject.transform.localPosition = point;
                }
            }
        }
    }
}
