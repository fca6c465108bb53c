/*
 * Browses the errors recorded in DataManager.GameErrors one at a time. The labels show the total
 * count, the 1-based number of the current entry, and its condition and stack trace. Next and Prev
 * step an index that wraps at both ends, and each step redraws through RefreshErrorInfo. With an
 * empty list the buttons do nothing, and the labels show only a no-errors message.
 */
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameDialogs
{
    public class UiIngameErrorsView : UiBaseDialogView
    {
        public GameObject CloseWindowButton;
        public GameObject NextErrorButton;
        public GameObject PrevErrorButton;

        public UILabel ErrorsCount;
        public UILabel CurrentError;
        public UILabel CurrentErrorType;
        public UILabel CurrentErrorDescription;

        /// <summary>
        /// Zero-based index into GameErrors, shown to the player plus one.
        /// </summary>
        private int _currentErrorId;

        protected override void OnInitialize()
        {
            UIEventListener.Get(NextErrorButton).onClick += OnNextErrorClicked;
            UIEventListener.Get(PrevErrorButton).onClick += OnPrevErrorClicked;
            UIEventListener.Get(CloseWindowButton).onClick += OnCloseClicked;

            _currentErrorId = 0;
            RefreshErrorInfo();
        }

        private void OnNextErrorClicked(GameObject go)
        {
            if (GameManager.DataManager.GameErrors.Count > 0)
            {
                _currentErrorId++;

                // Wraps forward: with 3 errors, index 2 becomes 3 and resets to 0.
                if (_currentErrorId >= GameManager.DataManager.GameErrors.Count)
                    _currentErrorId = 0;

                RefreshErrorInfo();
            }
        }

        private void OnPrevErrorClicked(GameObject go)
        {
            if (GameManager.DataManager.GameErrors.Count > 0)
            {
                _currentErrorId--;

                // Wraps back: with 3 errors, index 0 becomes -1 and jumps to 2.
                if (_currentErrorId < 0)
                    _currentErrorId = GameManager.DataManager.GameErrors.Count - 1;

                RefreshErrorInfo();
            }
        }

        private void RefreshErrorInfo()
        {
            if (GameManager.DataManager.GameErrors.Count > 0)
            {
                // The count is read from the list on every refresh, so the labels reflect errors
                // added while the dialog is open.
                ErrorsCount.text = Localization.Get("ui-errors_count") + ": " + GameManager.DataManager.GameErrors.Count;
                CurrentError.text = Localization.Get("ui-current_error") + ": " + (_currentErrorId + 1);
                CurrentErrorType.text = GameManager.DataManager.GameErrors[_currentErrorId].Condition;
                CurrentErrorDescription.text = GameManager.DataManager.GameErrors[_currentErrorId].StackTrace;
            }
            else
            {
                ErrorsCount.text = Localization.Get("ui-no_errors");
                CurrentError.text = string.Empty;
                CurrentErrorType.text = string.Empty;
                CurrentErrorDescription.text = string.Empty;
            }
        }

        private void OnCloseClicked(GameObject go)
        {
            // The previous screen mode is restored before the dialog closes.
            CurrentScreen.SwitchToPreviousScreenMode();
            Close();
        }
    }
}
