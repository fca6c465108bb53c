/*
 * Binds the HUD action buttons to the player's input handlers on initialization. It also shows or
 * hides the pick-up button with the icon of the item on the ground.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
	public class UiActionButtonsView : UiBaseWidget
	{
		public GameObject AttackButton;
		public GameObject JumpButton;
		public ButtonController UseButton;
		public GameObject GetItemFromGroundButton;
		public GameObject ShopButton;

		protected override void OnInitialize()
		{
			base.OnInitialize();
			var player = GameManager.LevelManager.Player;
			// Use subscribes to onPress, so its handler gets both press and release; the other
			// buttons react only to clicks.
			UIEventListener.Get(UseButton.gameObject).onPress += player.InputController.InputPlayerBinder.UseButtonPressed;
			UIEventListener.Get(AttackButton).onClick += player.InputController.InputPlayerBinder.AttackButtonClicked;
			UIEventListener.Get(JumpButton).onClick += player.InputController.InputPlayerBinder.JumpButtonClicked;
			UIEventListener.Get(GetItemFromGroundButton).onClick += player.InputController.InputPlayerBinder.GetItemFromGroundClicked;
			UIEventListener.Get(ShopButton).onClick += player.InputController.InputPlayerBinder.ShopButtonClicked;
		}

		public void UpdateGetItemButton(ItemBase itemBase)
		{
			// A null item means nothing to pick up, so the button is hidden; otherwise the icon is
			// set before the button is shown.
			if (itemBase == null)
				GetItemFromGroundButton.SetActive(false);
			else
			{
				var controller = GetItemFromGroundButton.GetComponent<ButtonController>();
				controller.IconSprite.spriteName = itemBase.Icon;
				GetItemFromGroundButton.SetActive(true);
			}
		}
	}
}
