/*
 * Loading-screen panel with no behavior beyond the base panel view.
 */
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuUi
{
	public class UiLoadingScreenPanel : UiBasePanelView
	{
	}
}
