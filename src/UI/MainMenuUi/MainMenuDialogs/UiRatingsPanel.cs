/*
 * Dialog whose single exit button closes it.
 */
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuUi.MainMenuDialogs
{
	public class UiRatingsPanel : UiBaseDialogView {
		public GameObject ExitButton;

		protected override void OnInitialize()
		{
			UIEventListener.Get(ExitButton).onClick = ExitButtonClicked;
		}
		
		private void	ExitButtonClicked(GameObject go)
		{
			Close();
		}
	}
}
