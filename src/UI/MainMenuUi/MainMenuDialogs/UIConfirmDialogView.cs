/*
 * Warning dialog with an extra Yes button that invokes OnConfirm if it is set and then closes;
 * Back keeps the base class behavior.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuUi.MainMenuDialogs
{
    public class UiConfirmDialogView:UiWarningDialogView
    {
        public GameObject YesButton;

        public Action OnConfirm;

        protected override void OnInitialize()
        {
            // Base initialization runs first so the back button, title and text are set up as
            // well.
            base.OnInitialize();
            UIEventListener.Get(YesButton).onClick = YesButtonClicked;
        }

        private void YesButtonClicked(GameObject go)
        {
            if (OnConfirm != null)
                OnConfirm.Invoke();

            Close();
        }
    }
}
