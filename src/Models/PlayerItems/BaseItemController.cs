/*
 * Base for controllers of the item held in the player's hands. Initialize gathers the player, its
 * camera, equipment controller and the given hands controller, then calls the subclass hook. It
 * must precede the other calls. Selecting an item stores it, clears the hands, enables the hands
 * object, and only then calls OnItemWasSelected. This order lets a subclass place a fresh weapon
 * into empty hands. DisableController clears the hands and selection and deactivates the hands
 * object. Input methods such as AttackClicked do nothing here and are for subclasses to override.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World.Base;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems
{
	public class BaseItemController : MonoBehaviour
	{
		protected GameManager GameManager;

		protected PlayerViewController Player;

		protected Camera PlayerCamera;

		protected PlayerEquipmentController EquipmentController;

		protected BaseHandsController HandsController;

		protected bool RunMode;

		public ItemHolder SelectedItem
		{
			get;
			protected set;
		}

		public void Initialize(GameManager gameManager, BaseHandsController handsController)
		{
			this.GameManager = gameManager;
			this.Player = this.GameManager.LevelManager.Player;
			this.PlayerCamera = this.Player.PlayerCameraFxController.PlayerCamera;
			this.EquipmentController = this.Player.PlayerEquipmentController;
			this.HandsController = handsController;
			this.OnControllerInitialize();
		}

		public void ItemWasSelected(ItemHolder itemHolder)
		{
			this.SelectedItem = itemHolder;
			this.HandsController.ClearHands();
			this.EnableController();
			this.OnItemWasSelected(itemHolder);
		}

		public void EnableController()
		{
			this.HandsController.gameObject.SetActive(true);
			this.OnControllerEnable();
		}

		public void DisableController()
		{
			this.HandsController.ClearHands();
			this.SelectedItem = null;
			this.HandsController.gameObject.SetActive(false);
			this.OnControllerDisable();
		}

		/// <summary>
		/// Example: Amount 2, amount 3 gives -1. The item and the active quick slot are then
		/// cleared, the panel refreshed, and the hands set empty. SelectedItem and, when it
		/// empties, the active slot view must be non-null.
		/// </summary>
		protected void ReduceItemAmount(int amount)
		{
			this.SelectedItem.Amount -= amount;
			if (this.SelectedItem.Amount <= 0)
			{
				this.SelectedItem = null;
				this.Player.PlayerUiController.GameScreenView.QuickSlotsPanel.ActiveSlotView.ItemHolder = null;
				this.Player.PlayerUiController.GameScreenView.QuickSlotsPanel.ActiveSlotView = null;
			}
			// The panel refreshes on every call; SetEmptyHands follows only when the item ran out.
			this.Player.PlayerUiController.GameScreenView.QuickSlotsPanel.Refresh();
			if (this.SelectedItem == null)
			{
				this.EquipmentController.SetEmptyHands();
			}
		}

		public virtual void AttackClicked()
		{
		}

		public virtual void ReloadClicked()
		{
		}

		public virtual void PlusClicked()
		{
		}

		public virtual void MinusClicked()
		{
		}

		public virtual void RotateClicked()
		{
		}

		public virtual void GridClicked(bool state)
		{
		}

		public virtual void ShowItemMenuClicked()
		{
		}

		public virtual void ReloadFinished()
		{
		}

		protected virtual void OnItemWasSelected(ItemHolder itemHolder)
		{
		}

		protected virtual void OnControllerInitialize()
		{
		}

		protected virtual void OnControllerEnable()
		{
		}

		protected virtual void OnControllerDisable()
		{
		}

		public virtual void ManualUpdate(float deltaTime)
		{
		}
	}
}
