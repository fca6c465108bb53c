/*
 * Places ground items other than farming items. Selection spawns the template at the carry point
 * and sets up its GroundPlacementRuntimePlaceSelector, which receives rotation and grid-mode
 * changes. An attack click creates the object with the template's pose when CanPlaceHere allows
 * it, and uses up one item.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
	public class GroundplacedItemController : BaseItemController
    {
	    private GroundPlacementRuntimePlaceSelector _groundPlacementRuntimePlaceSelector;
	    /// <summary>
	    /// Grid preference carried across selections: GridClicked sets it, each new selector
	    /// receives it, and it starts switched on.
	    /// </summary>
	    private bool _gridModeState = true;
	    
	    protected override void OnControllerEnable()
	    {
		    base.OnControllerEnable();
            GameManager.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Groundplaced");
	    }
	    
	    protected override void OnItemWasSelected(ItemHolder itemHolder)
	    {
		    ItemGroundPlaced item = itemHolder.Item as ItemGroundPlaced;

		    // Items with no template, and farming items, get no template or selector here.
		    if (!string.IsNullOrEmpty(item.TemplatePrefab) && !(item is ItemFarming))
		    {
			    HandsController.InstantiatedWeapon = GameResourcesManager.InstantiateFromReferenceScaleSaving(
				    item.TemplatePrefab, Player.WorldInteractionController.CarryObjectPoint);
			    _groundPlacementRuntimePlaceSelector = 
				    HandsController.InstantiatedWeapon.GetComponent<GroundPlacementRuntimePlaceSelector>();
			    
			    _groundPlacementRuntimePlaceSelector.Init(Player);
			    _groundPlacementRuntimePlaceSelector.SetGridMode(_gridModeState);
		    }
	    }


	    public override void AttackClicked()
	    {
		    base.AttackClicked();
		    var groundPlaceItem = SelectedItem.Item as ItemGroundPlaced;
		    if (!string.IsNullOrEmpty(groundPlaceItem.TemplatePrefab))
		    {
			    if (_groundPlacementRuntimePlaceSelector.CanPlaceHere())
				    CreateBaseGroundObject(groundPlaceItem, _groundPlacementRuntimePlaceSelector.gameObject);
		    }
	    }

	    public override void RotateClicked()
	    {
		    base.RotateClicked();
		    // The selector can be null when the item spawned no template. Each click turns 15
		    // degrees, so 24 clicks make a full turn.
		    if (_groundPlacementRuntimePlaceSelector != null) 
			    _groundPlacementRuntimePlaceSelector.RotateTemplate(15f);
	    }

	    public override void GridClicked(bool state)
	    {
		    base.GridClicked(state);
		    // Stored even when there is no selector, so the next template starts in this mode.
		    _gridModeState = state;
		    if (_groundPlacementRuntimePlaceSelector != null) 
			    _groundPlacementRuntimePlaceSelector.SetGridMode(_gridModeState);
	    }
	    
	    private void CreateBaseGroundObject(ItemBase item, GameObject referenceObj)
	    {
		    GameManager.LevelManager.WorldObjectsCreator.CreateGroundPlacementObject(item as ItemGroundPlaced,
			    referenceObj.transform.position, referenceObj.transform.rotation.eulerAngles);
		    
		    // One item is used per created object.
		    ReduceItemAmount(1);
	    }
    }
}
