/*
 * Dialog showing a title and message taken from ShowParams, with a back button that runs
 * OnWindowClosedAction if it is set and then closes. "text" and "title" hold localization keys,
 * while "localizedText" and "localizedTitle" are shown as they are.
 */
using Assets.Scripts.UI.UiBaseControllers;
using System;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuUi.MainMenuDialogs
{
    public class UiWarningDialogView : UiBaseDialogView
    {
        public GameObject BackButton;
        public UILabel TitleLabel;
        public UILabel WarningText;
        public Action OnWindowClosedAction;

        protected override void OnInitialize()
        {
            UIEventListener.Get(BackButton).onClick = BackButtonClicked;

            if (ShowParams != null)
            {
                if (ShowParams.ContainsKey("text"))
                    WarningText.text = Localization.Get(ShowParams["text"] as string);

                // Checked after "text", so when both keys are present the ready-made string wins;
                // the title keys work the same way.
                if (ShowParams.ContainsKey("localizedText"))
                    WarningText.text = ShowParams["localizedText"] as string;

                if (ShowParams.ContainsKey("title"))
                    TitleLabel.text = Localization.Get(ShowParams["title"] as string);

                if (ShowParams.ContainsKey("localizedTitle"))
                    TitleLabel.text = ShowParams["localizedTitle"] as string;
            }
        }

        private void BackButtonClicked(GameObject go)
        {
            if (OnWindowClosedAction != null)
                OnWindowClosedAction();

            Close();
        }
    }
}
