/*
 * Displays one changing player stat. Init stores the stat and subscribes to its state changes, and
 * Update writes the current value to the label every frame. The Low and Zero states turn the icon
 * and label red with a looping punch animation until another state restores white.
 */
using Assets.Scripts.Models.PlayerStats;
using UnityEngine;
using DG.Tweening;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class UiChangingStatView : MonoBehaviour
    {
        public UISprite Icon;
        public UILabel CurrentLevelLabel;
        public Color LowColor;
        public Vector3 PunchVector;
        

        private PlayerStatChanging _stat;
        private bool _initialized;

        #region Init
        public void Init(PlayerStatChanging changingStat)
        {
            _stat = changingStat;
            _stat.OnStateChange += OnStatStateChanged;
            _initialized = true;

            // These assignments overwrite any LowColor and PunchVector set in the inspector.
            LowColor = new Color32(226, 50, 33, 255);
            PunchVector = new Vector3(1.1f, 1.2f);
        }

        private void OnStatStateChanged(PlayerStatState playerStatState)
        {
            // Low and Zero share the warning style; every other state restores the normal one.
            if (playerStatState == PlayerStatState.Low || playerStatState == PlayerStatState.Zero)
                SetLowStyle();
            else SetNormalStyle();
        }
        #endregion

        void Update()
        {
           // Nothing is written until Init has run. The "0" format rounds to a whole number, so
           // 42.6 shows as "43".
           if(_initialized)CurrentLevelLabel.text = _stat.CurrentValue.ToString("0");   
        }

        #region Set Styles
        void SetNormalStyle()
        {
            Icon.color = Color.white;
            CurrentLevelLabel.color = Color.white;

            Icon.transform.DOKill();
        }

        void SetLowStyle()
        {
            Icon.color = LowColor;
            CurrentLevelLabel.color = LowColor;

            // SetLoops(-1) repeats the punch without end, and only the DOKill in SetNormalStyle
            // stops it.
            Icon.transform.DOPunchScale(PunchVector, 1, 7, 0).SetLoops(-1);
        }
        #endregion

        public void FullUpdate()
        {
            CurrentLevelLabel.text = _stat.CurrentValue.ToString("0");
        }
    }
}
