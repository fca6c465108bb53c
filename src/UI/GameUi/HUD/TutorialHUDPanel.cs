/*
 * Steps through a list of tutorial pages, with CurrentState as the index of the shown page. Next
 * and Back deactivate the current page, move the index and activate the new page.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class TutorialHUDPanel : UiBaseDialogView
    {
        public GameObject NextButton;
        public GameObject BackButton;
        public int CurrentState;

        public List<GameObject> States;

        protected override void OnInitialize()
        {
            // Handlers are assigned with =, which replaces any handler already on these buttons.
            UIEventListener.Get(NextButton).onClick = OnNextClicked;
            UIEventListener.Get(BackButton).onClick = OnBackClicked;
            EnableState();
        }

        private void OnNextClicked(GameObject go)
        {
            // On the last page, Next closes the panel and resets the index to 0. With three pages,
            // CurrentState 2 closes instead of advancing.
            if (CurrentState == States.Count - 1)
            {
                Close();
                CurrentState = 0;
                return;
            }
            if (CurrentState < States.Count)
            {
                DisableState();
                CurrentState++;
                EnableState();
            }
        }

        private void OnBackClicked(GameObject go)
        {
            // Back stops at the first page, so the index never goes below 0.
            if (CurrentState > 0)
            {
                DisableState();
                CurrentState--;
                EnableState();
            }
        }

        void EnableState()
        {
            if (States != null && States.Count > 0)
                States[CurrentState].SetActive(true);
        }

        void DisableState()
        {
            if (States != null && States.Count > 0)
                States[CurrentState].SetActive(false);
        }

    }
}
