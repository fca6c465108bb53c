/*
 * Lets the player place farming items. Selection spawns the item's template at the carry point
 * with a FarmingPlacementController. An attack click creates the farming object with the
 * template's position and rotation once that controller reports ready, and uses up one item.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
	public class FarmingItemController : BaseItemController
	{
		protected override void OnControllerEnable()
		{
			base.OnControllerEnable();
			GameManager.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Simple");
		}

		protected override void OnItemWasSelected(ItemHolder itemHolder)
		{
			ItemFarming item = itemHolder.Item as ItemFarming;

			if (!string.IsNullOrEmpty(item.TemplatePrefab) && item != null)
			{
				// Created under the carry point with its scale kept. The template must carry a
				// FarmingPlacementController, because AttackClicked reads IsReady from it.
				HandsController.InstantiatedWeapon = GameResourcesManager.InstantiateFromReferenceScaleSaving(
					item.TemplatePrefab, Player.WorldInteractionController.CarryObjectPoint);
				HandsController.InstantiatedWeapon.GetComponent<FarmingPlacementController>().Init(Player);
			}
		}


		public override void AttackClicked()
		{
			base.AttackClicked();
			ItemFarming groundPlaceItem = SelectedItem.Item as ItemFarming;
			if (groundPlaceItem != null && !string.IsNullOrEmpty(groundPlaceItem.TemplatePrefab))
			{
				if (HandsController.InstantiatedWeapon.GetComponent<FarmingPlacementController>().IsReady)
					CreateFarmingGroundObject(groundPlaceItem, HandsController.InstantiatedWeapon);
			}
		}

		private void CreateFarmingGroundObject(ItemBase item, UnityEngine.GameObject referenceObj)
		{
			// The item is passed as ItemGroundPlaced, and the world pose comes from the template
			// object.
			GameManager.LevelManager.WorldObjectsCreator.CreateFarmingObject(item as ItemGroundPlaced,
				referenceObj.transform.position, referenceObj.transform.rotation.eulerAngles);

			ReduceItemAmount(1);
		}
	}
}
