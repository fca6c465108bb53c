/*
 * Controller for the car slot: it holds no selected item, and it switches the game screen to the
 * car HUD when enabled.
 */
using Assets.Scripts.Models.PlayerItems.ItemControllers;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
	public class CarItemController : BaseItemController
	{
		protected override void OnControllerInitialize()
		{
			base.OnControllerInitialize();
            
			SelectedItem = null;
		}

		protected override void OnControllerEnable()
		{
			base.OnControllerEnable();
			GameManager.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Car");
		}
	}
}
