/*
 * Places whole base buildings from a plan item. Selection replaces whatever the hands hold with
 * the building prefab under the constructions root, then initializes it and switches it to its
 * template state. ManualUpdate moves the template to where the crosshair ray meets terrain.
 * AttackClicked switches it to its construction state, releases it from the hands and uses up one
 * plan.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.MainManagers.ModelsManager;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.BaseBuildings;
using Assets.Scripts.Models.BaseBuildingModels;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
	public class ConstructionPlanItemController : BaseItemController
    {
	    private ItemConstructionPlan _constructionItemModel;
	    private BaseBuildingModel _currentBuildingModel;
	    private Controllers.World.BaseBuildings.BaseBuilding _currentBuilding;
	    /// <summary>
	    /// Last terrain point the template was moved to.
	    /// </summary>
	    private Vector3 _lastGlobalPos;

	    private GameObject _constructionsRoot;

	    public ConstructionPlanItemController()
	    {
		    
	    }

	    protected override void OnItemWasSelected(ItemHolder itemHolder)
	    {
		    if (_constructionsRoot == null)
			    _constructionsRoot = GameManager.LevelManager.ConstructionManager.GetConstructionsRoot();
		    
		    // Any object already in the hands is destroyed before the template replaces it.
		    if (HandsController.InstantiatedWeapon != null)
		    {
			    Object.Destroy(HandsController.InstantiatedWeapon);
		    }

		    _constructionItemModel = itemHolder.Item as ItemConstructionPlan;
		    // The building model is looked up by the plan's BaseBuilding key.
		    _currentBuildingModel = ModelsData.BaseBuildingModels[_constructionItemModel.BaseBuilding];

		    HandsController.InstantiatedWeapon = GameResourcesManager.InstantiateFromReference(
			    _currentBuildingModel.BuildingPrefab, _constructionsRoot, false);

		    _currentBuilding = HandsController.InstantiatedWeapon.GetComponent<Controllers.World.BaseBuildings.BaseBuilding>();
		    // Initialize runs before SwitchToTemplateState.
		    _currentBuilding.Initialize(GameManager, _currentBuildingModel);
		    _currentBuilding.SwitchToTemplateState();
	    }

	    protected override void OnControllerEnable()
	    {
		    base.OnControllerEnable();
            GameManager.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Construction");
	    }

	    protected override void OnControllerDisable()
	    {
		    
	    }

	    public override void ManualUpdate(float deltaTime)
	    {
		    // After a placement _currentBuilding is null, so nothing moves until another
		    // selection.
		    if (_currentBuilding != null)
		    {
			    Ray ray = PlayerCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
			    RaycastHit hit;

			    if (Player.WorldInteractionController.RaycastIgnorePlayer(ray, out hit, 10f))
			    {
				    // Only terrain hits move the template; any other hit leaves it at its last
				    // position.
				    var terrainCollider = hit.collider.gameObject.GetComponent<TerrainCollider>();
				    if (terrainCollider != null)
				    {
					    _lastGlobalPos = hit.point;
					    _lastGlobalPos.y += 0f;

					    HandsController.InstantiatedWeapon.transform.position = _lastGlobalPos;
				    }
			    }
		    }
	    }

	    public override void AttackClicked()
        {
            if (!Player.WorldInteractionController.CanBuild)
            {
                Player.PlayerUiController.ShowLogText(Localization.Get("ui-you_cant_build_here"));
                return;
            }

		    if (_currentBuilding != null)
		    {
			    _currentBuilding.SwitchToConstructionState();
			    // Clearing both references leaves the placed building in the world, so the next
			    // selection's Destroy call does not remove it.
			    _currentBuilding = null;

			    HandsController.InstantiatedWeapon = null;
			    
			    ReduceItemAmount(1);
		    }
        }
    }
}
