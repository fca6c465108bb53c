/*
 * Provides page buttons for a UiSlideScreenView. Initialize adds one button per page. A click
 * highlights that button and asks the view to center its page, while SetActiveButton lets the
 * view's centering report the current page back. After each change exactly one button icon is
 * visible.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.UiHelpScripts
{
    public class UiPageSelector : MonoBehaviour
    {
        public UIGrid PageButtonsGrid;
        public GameObject ButtonPrefab;

        private UiSlideScreenView _screenView;
        private bool _initialized;

        private List<ButtonController> _buttonsList = new List<ButtonController>();

        public void Initialize(UiSlideScreenView screenView)
        {
            _screenView = screenView;

            var pagesCount = screenView.GetPagesCount();

            for (var i = 0; i < pagesCount; i++)
            {
                var button = NGUITools.AddChild(PageButtonsGrid.gameObject, ButtonPrefab);
                UIEventListener.Get(button).onClick += OnPageButtonClicked;
                _buttonsList.Add(button.GetComponent<ButtonController>());
            }

            _initialized = true;
        }

        /// <summary>
        /// Ignored until Initialize has built the buttons, because centering events can arrive
        /// before that.
        /// </summary>
        public void SetActiveButton(int buttonIndex)
        {
            if (_initialized)
                SetActiveButtonsAndResetOthers(_buttonsList[buttonIndex]);
        }

        private void OnPageButtonClicked(GameObject go)
        {
            var buttonController = go.GetComponent<ButtonController>();
            SetActiveButtonsAndResetOthers(buttonController);

            // A button's position in the list is its page index.
            var buttonIndex = _buttonsList.IndexOf(buttonController);
            _screenView.SelectPage(buttonIndex);
        }

        /// <summary>
        /// Hides every icon and then shows only the chosen one, which keeps a single highlight.
        /// </summary>
        private void SetActiveButtonsAndResetOthers(ButtonController buttonController)
        {
            foreach (var b in _buttonsList)
                b.IconSprite.enabled = false;

            buttonController.IconSprite.enabled = true;
        }
    }
}
