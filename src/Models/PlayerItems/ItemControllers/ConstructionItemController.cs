/*
 * Previews and places building pieces while a construction item is held. Selecting an item spawns
 * a template into HandsController.InstantiatedWeapon. ManualUpdate moves that template each frame
 * to where the screen-centre ray lands, and AttackClicked repeats the same ray logic to create the
 * real object and use up one item. ItemConstruction pieces snap either to terrain (only
 * foundations are placed there) or to a matching ConstructionPartPlacer, while
 * ItemConstructionCustom pieces snap to a matching ConstructionCustomPartPlacer. The height offset
 * and rotation angle that the plus, minus and rotate buttons change are reset on each selection.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.MapConstructions;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
	public class ConstructionItemController : BaseItemController
    {
	    /// <summary>
	    /// Vertical offset added to terrain-snapped templates; the ConstructionHeightMod setter
	    /// keeps it within [-1, 1].
	    /// </summary>
	    private float _constructionHeightMod;
	    /// <summary>
	    /// Yaw in degrees applied to the template and to placer-snapped pieces. It grows by 90 on
	    /// each rotate click and is never wrapped back to 0.
	    /// </summary>
	    private float _constructionAngle;

	    /// <summary>
	    /// Parent for placed pieces, fetched from ConstructionManager on the first selection and
	    /// reused afterwards.
	    /// </summary>
	    private GameObject _constructionsRoot;

		/// <summary>
		/// Maximum distance shared by every construction raycast in this class.
		/// </summary>
		const float RAYCAST_DISTANCE = 10f;

		public ConstructionItemController()
	    {
		    
	    }

		/// <summary>
		/// The setter clamps to [-1, 1]. For example, at 0.8 a plus click gives 1.0, and a second
		/// click gives 1.2, which is stored as 1.
		/// </summary>
		public float ConstructionHeightMod
		{
			get => _constructionHeightMod;
			set
			{
				_constructionHeightMod = value;
				if (_constructionHeightMod < -1f)
					_constructionHeightMod = -1f;
				if (_constructionHeightMod > 1f)
					_constructionHeightMod = 1f;
			}
		}

		protected override void OnItemWasSelected(ItemHolder itemHolder)
	    {
		    if (_constructionsRoot == null)
				_constructionsRoot = GameManager.LevelManager.ConstructionManager.GetConstructionsRoot();
	        
	        // Construction mode is switched on here and switched off again in OnControllerDisable.
	        GameManager.LevelManager.ConstructionManager.SetConstructionMode(true);

	        // Each new selection starts from a zero angle and a zero height offset.
	        _constructionAngle = 0;
		    ConstructionHeightMod = 0;

			// The two type checks run independently, so an item that is neither type leaves the
			// hands object and the screen mode unchanged.
			if (itemHolder.Item is ItemConstruction)
			{
				HandsController.InstantiatedWeapon = GameResourcesManager.InstantiateFromReference(
					((ItemConstruction) itemHolder.Item).TemplatePrefab, null);
				GameManager.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode(
					"HUD_Construction");
			}

			if (itemHolder.Item is ItemConstructionCustom)
			{
				HandsController.InstantiatedWeapon = GameResourcesManager.InstantiateFromReference(
					((ItemConstructionCustom) itemHolder.Item).TemplatePrefab, null);
				GameManager.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Simple");
			}
	    }

	    /// <summary>
	    /// Does not call the base method; the only thing it does is turn construction mode off.
	    /// </summary>
	    protected override void OnControllerDisable()
	    {
		    GameManager.LevelManager.ConstructionManager.SetConstructionMode(false);
	    }

	    public override void PlusClicked()
        {
            // Each click steps 0.2 units and the setter clamps the result, so five clicks from 0
            // reach the top value of 1.
            ConstructionHeightMod += 0.2f;
        }

	    public override void MinusClicked()
        {
            ConstructionHeightMod -= 0.2f;
        }

	    public override void RotateClicked()
	    {
		    RotateConstructionItem();
	    }
	    
	    private void RotateConstructionItem()
	    {
		    // The angle is applied straight away so the template turns without waiting for the
		    // next frame; placer-snapped templates also reapply it in every ManualUpdate.
		    _constructionAngle += 90f;
		    UpdateConstructionRotation(HandsController.InstantiatedWeapon.transform);
	    }

	    public override void ManualUpdate(float deltaTime)
	    {
		    CheckConstructionTemplateUpdate();
	    }

	    /// <summary>
	    /// Per-frame preview placement, tried in this priority order: terrain hit for an
	    /// ItemConstruction, then a matching ConstructionPartPlacer, then a matching custom placer,
	    /// and finally the player's carry point.
	    /// </summary>
	    private void CheckConstructionTemplateUpdate()
	    {
		    // With no template in hand there is nothing to move.
		    if (HandsController.InstantiatedWeapon == null)
			    return;
		    
			var constructionTransform = HandsController.InstantiatedWeapon.transform;

		    var itemConstruction = SelectedItem.Item as ItemConstruction;
		    if (itemConstruction != null)
	        {
				// Ray through the centre of the main camera's viewport, where the crosshair sits.
				Ray ray = UnityEngine.Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
		        RaycastHit hit;

		        // On terrain the template follows the hit point for every ItemConstruction type,
		        // even though AttackClicked only places foundations on terrain.
		        if (Player.WorldInteractionController.RaycastIgnorePlayer(ray, out hit, RAYCAST_DISTANCE)
		            && hit.collider is TerrainCollider)
		        {
			        constructionTransform.position = hit.point;
			        var constructionLocalPos = constructionTransform.localPosition;
			        // Height is snapped by flooring it, adding 2 and then adding the offset. For
			        // example, a local y of 3.7 with an offset of 0.4 gives 3 + 2 + 0.4 = 5.4.
			        constructionLocalPos.y = Mathf.FloorToInt(constructionLocalPos.y);
			        constructionLocalPos.y += 2;
			        constructionLocalPos.y += ConstructionHeightMod;
			        constructionTransform.localPosition = constructionLocalPos;
			        return;
		        }

		        // Looks for a placer that accepts this construction type, seeing through placers
		        // that do not accept it.
		        ConstructionPartPlacer placer =
			        RaycastWhileNotFoundConstructionPlacer(ray, RAYCAST_DISTANCE, itemConstruction.ConstructionType);
		        if (placer != null)
		        {
			        constructionTransform.position = placer.transform.position;
			        // The template takes the placer's full pose; only the local yaw is then
			        // replaced by _constructionAngle.
			        constructionTransform.rotation = placer.transform.rotation;

			        var constructionLocalAngles = constructionTransform.localEulerAngles;
			        constructionLocalAngles.y = _constructionAngle;
			        constructionTransform.localEulerAngles = constructionLocalAngles;
			        return;
		        }
	        }
		    
		    // An ItemConstruction that hit neither terrain nor a placer also reaches this point,
		    // and unless it is an ItemConstructionCustom it ends at the carry point.
		    var itemConstructionCustom = SelectedItem.Item as ItemConstructionCustom;
		    if (itemConstructionCustom != null)
		    {
			    Ray ray = UnityEngine.Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));

			    ConstructionCustomPartPlacer customPlacer = RaycastWhileNotFoundConstructionCustomPlacer(ray, RAYCAST_DISTANCE, itemConstructionCustom.ConstructionType);
			    if (customPlacer != null)
			    {
				    constructionTransform.position = customPlacer.transform.position;
				    // The custom placer's rotation is copied as it is; the rotate angle is not
				    // applied to custom pieces.
				    constructionTransform.rotation = customPlacer.transform.rotation;
				    return;
			    }
		    }

		    // Fallback: the template floats at the player's carry point.
		    constructionTransform.position = Player.WorldInteractionController.CarryObjectPoint.transform.position;
	    }

	    private void UpdateConstructionRotation(Transform constructionTransform)
	    {
		    var constructionLocalAngles = constructionTransform.localEulerAngles;
		    constructionLocalAngles.y = _constructionAngle;
		    constructionTransform.localEulerAngles = constructionLocalAngles;
	    }

	    public override void AttackClicked()
        {
            // Placement is refused with a localized message when WorldInteractionController
            // reports that building is not allowed.
            if (!Player.WorldInteractionController.CanBuild)
            {
                Player.PlayerUiController.ShowLogText(Localization.Get("ui-you_cant_build_here"));
                return;
            }
            
            var itemConstruction = SelectedItem.Item as ItemConstruction;
            if (itemConstruction != null)
            {
                Ray ray = UnityEngine.Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
                RaycastHit hit;

                // A terrain hit with a type other than Foundation places nothing and falls through
                // to the custom branch below.
                if (Player.WorldInteractionController.RaycastIgnorePlayer(ray, out hit, RAYCAST_DISTANCE))
                {
                    if (hit.collider is TerrainCollider)
                    {
                        if (itemConstruction.ConstructionType == ConstructionObjectType.Foundation)
                        {
                            // Uses the template's position and rotation, so the placed foundation
                            // matches the preview, including its height offset.
                            var holderTr = HandsController.InstantiatedWeapon.transform;
                            var position = holderTr.position;
                            var rotation = holderTr.localRotation;

                            var constructionManager = Player.GameManager.LevelManager.ConstructionManager;

                            var constructionObjectGo = GameResourcesManager.InstantiateFromReferenceGlobal(
                                itemConstruction.Prefab, 
                                _constructionsRoot,
                                position,
                                Vector3.one,
                                rotation);

                            var constructionController = constructionObjectGo.GetComponent<ConstructionObject>();
                            // Init runs before PlaceObject registers the piece with the manager.
                            constructionController.Init(constructionManager, itemConstruction, string.Empty);

                            constructionManager.PlaceObject(constructionController);
                            // One item is used per successful placement; the return keeps the
                            // custom branch from also running.
                            ReduceItemAmount(1);
                            return;
                        }
                    }
                    else
                    {
                        ConstructionPartPlacer placer =
                            RaycastWhileNotFoundConstructionPlacer(ray, RAYCAST_DISTANCE, itemConstruction.ConstructionType);
                        if (placer != null)
                        {
                            // Created at the placer and then reparented to the constructions root.
                            // Assigning transform.parent keeps the world pose, so the piece stays
                            // where the placer put it.
                            var constructionObjectGo = GameResourcesManager.InstantiateFromReferenceLocal(
                                itemConstruction.Prefab,
                                placer.gameObject);
						    
                            constructionObjectGo.transform.parent = _constructionsRoot.transform;

                            // Yaw is overridden with the rotate angle, matching what the preview
                            // showed.
                            var constructionLocalAngles = constructionObjectGo.transform.localEulerAngles;
                            constructionLocalAngles.y = _constructionAngle;
                            constructionObjectGo.transform.localEulerAngles = constructionLocalAngles;

                            var constructionManager = Player.GameManager.LevelManager.ConstructionManager;
                            var constructionController = constructionObjectGo.GetComponent<ConstructionObject>();
                            constructionController.Init(constructionManager, itemConstruction, string.Empty);

                            // Links the new piece to the object that owns the placer, then
                            // registers it both with that owner and with the manager.
                            constructionController.Parent = placer.MainObject;
						    
                            placer.MainObject.Place(constructionController, placer);
                            constructionManager.PlaceObject(constructionController);

						    ReduceItemAmount(1);
						    return;
                        }
                    }
                }
            }

            // Reached for custom items, and also for construction items whose placement above
            // found nothing.
            var itemConstructionCustom = SelectedItem.Item as ItemConstructionCustom;
            if (itemConstructionCustom != null)
            {
	            Ray ray = UnityEngine.Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));

	            ConstructionCustomPartPlacer customPlacer = RaycastWhileNotFoundConstructionCustomPlacer(ray, RAYCAST_DISTANCE, itemConstructionCustom.ConstructionType);
	            if (customPlacer != null)
	            {
		            // Custom pieces are not instantiated here; the placer's main object places
		            // them, and one item is used.
		            customPlacer.MainObject.PlaceCustomObject(itemConstructionCustom, customPlacer);
		            ReduceItemAmount(1);
		            return;
	            }
	            
            }
        }

        /// <summary>
        /// Casts up to maxIterations times along the same ray. A terrain hit, no hit, or a hit on
        /// an object without any placer returns null. A ConstructionPartPlacer that accepts
        /// constructionType is returned. A non-matching placer or any custom placer has its
        /// collider disabled, so the next cast passes through it. For example, with the default of
        /// 4 casts, a ray passing two non-matching placers returns a matching third one on the
        /// third cast.
        /// </summary>
        public ConstructionPartPlacer RaycastWhileNotFoundConstructionPlacer(Ray ray, float dist,
	        ConstructionObjectType constructionType, int maxIterations = 4)
        {
	        int iterCount = maxIterations;
	        RaycastHit hit;
	        // Colliders switched off during the search; every return path turns them back on so
	        // the scene is left as it was found.
	        var overlappedObjectCollidersList = new List<Collider>();
	        for (; iterCount > 0; iterCount--)
	        {
		        if (Player.WorldInteractionController.RaycastIgnorePlayer(ray, out hit, dist))
		        {
			        if (hit.collider is TerrainCollider)
			        {
				        foreach (Collider collider in overlappedObjectCollidersList)
					        collider.enabled = true;

				        return null;
			        }

			        var constructionPlacer = hit.collider.gameObject.GetComponent<ConstructionPartPlacer>();
			        if (constructionPlacer != null)
			        {
				        if (constructionPlacer.ConnectableObjects.Contains(constructionType))
				        {
					        foreach (Collider collider in overlappedObjectCollidersList)
						        collider.enabled = true;

					        return constructionPlacer;
				        }
				        else
				        {
					        // Disabling this collider lets the next cast reach whatever lies
					        // behind it.
					        overlappedObjectCollidersList.Add((hit.collider));
					        hit.collider.enabled = false;
				        }
			        }
			        else
			        {
				        // Custom placers are also treated as see-through in this search.
				        var constructionCustomPlacer = hit.collider.gameObject.GetComponent<ConstructionCustomPartPlacer>();
						if (constructionCustomPlacer != null) {
							overlappedObjectCollidersList.Add((hit.collider));
							hit.collider.enabled = false;
						}
				        else
				        {
					        // Any other object blocks the ray, and the search ends.
					        foreach (Collider collider in overlappedObjectCollidersList)
						        collider.enabled = true;
					        return null;
				        }
			        }
		        }
		        else
		        {
			        foreach (Collider collider in overlappedObjectCollidersList)
				        collider.enabled = true;
			        return null;
		        }
	        }

	        // Reached when all iterations are used up without a match.
	        foreach (Collider collider in overlappedObjectCollidersList)
		        collider.enabled = true;

	        return null;
        }
        
        /// <summary>
        /// Same search as RaycastWhileNotFoundConstructionPlacer with the two placer kinds swapped.
        /// It returns a ConstructionCustomPartPlacer whose ConnectableCustomObjects contains the
        /// type, and sees through ConstructionPartPlacers.
        /// </summary>
        public ConstructionCustomPartPlacer RaycastWhileNotFoundConstructionCustomPlacer(Ray ray, float dist,
	        ConstructionCustomType constructionCustomType, int maxIterations = 4)
        {
	        int iterCount = maxIterations;
	        RaycastHit hit;
	        var overlappedObjectCollidersList = new List<Collider>();
	        for (; iterCount > 0; iterCount--)
	        {
		        if (Player.WorldInteractionController.RaycastIgnorePlayer(ray, out hit, dist))
		        {
			        if (hit.collider is TerrainCollider)
			        {
				        foreach (Collider collider in overlappedObjectCollidersList)
					        collider.enabled = true;

				        return null;
			        }

			        var constructionCustomPlacer = hit.collider.gameObject.GetComponent<ConstructionCustomPartPlacer>();
			        if (constructionCustomPlacer != null)
			        {
				        if (constructionCustomPlacer.ConnectableCustomObjects.Contains(constructionCustomType))
				        {
					        foreach (Collider collider in overlappedObjectCollidersList)
						        collider.enabled = true;

					        return constructionCustomPlacer;
				        }
				        else
				        {
					        overlappedObjectCollidersList.Add((hit.collider));
					        hit.collider.enabled = false;
				        }
			        }
			        else
			        {
				        var constructionPlacer = hit.collider.gameObject.GetComponent<ConstructionPartPlacer>();
				        if (constructionPlacer != null) {
					        overlappedObjectCollidersList.Add((hit.collider));
					        hit.collider.enabled = false;
				        }
				        else
				        {
					        foreach (Collider collider in overlappedObjectCollidersList)
						        collider.enabled = true;
					        return null;
				        }
			        }
		        }
		        else
		        {
			        foreach (Collider collider in overlappedObjectCollidersList)
				        collider.enabled = true;
			        return null;
		        }
	        }

	        foreach (Collider collider in overlappedObjectCollidersList)
		        collider.enabled = true;

	        return null;
        }
    }
}
