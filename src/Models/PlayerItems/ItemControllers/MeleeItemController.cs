/*
 * Handles melee items held in the hand. Selecting spawns the in-hand prefab on the weapon placer
 * and sets the hands to idle. An attack click, ignored for torches, plays the attack animation and
 * starts a MeleeAttack action, whose OnAttackTime event calls OnMeleeAttack. That callback casts
 * from the crosshair for up to 3 units, hits the IHitable found on the collider or through a
 * HitableReference, plays the tool's sound for the hit material and may show the target's HP.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.Items.SpecialItems;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
	public class MeleeItemController : BaseItemController
    {
	    private const float MELEE_ATTACK_DISTANCE = 3f;

        protected override void OnControllerEnable()
        {
            base.OnControllerEnable();
            GameManager.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Simple");
        }

	    protected override void OnItemWasSelected(ItemHolder itemHolder)
	    {
		    var handyItem = itemHolder.Item as ItemHandy;

		    HandsController.InstantiatedWeapon = GameResourcesManager.InstantiateFromReferenceScaleSaving(
			    handyItem.InHandPrefab, HandsController.WeaponPlacer);

		    HandsController.SetAnimation(HandsAnimationType.Idle);
	    }

        public override void AttackClicked()
        {
	        base.AttackClicked();
	        // A torch gives neither an animation nor an attack action.
	        if (SelectedItem.Item is ItemTorch)
		        return;
	        HandsController.SetAnimation(HandsAnimationType.Attack);
	        
	        // Each click replaces the current player action; the hit happens later, when the
	        // action raises OnAttackTime, not here.
	        Player.CurrentPlayerAction = new MeleeAttack();
	        Player.CurrentPlayerAction.Init();
	        ((MeleeAttack)Player.CurrentPlayerAction).OnAttackTime += OnMeleeAttack;
        }

        private void OnMeleeAttack()
        {
	        // Items with zero damage do nothing at the attack moment, not even a sound.
	        if (SelectedItem != null && SelectedItem.Item.DamagePoints > 0)
	        {
		        var ray = PlayerCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
		        RaycastHit hit;

		        if (Player.WorldInteractionController.RaycastIgnorePlayer(ray, out hit, MELEE_ATTACK_DISTANCE))
		        {
			        if (hit.collider != null)
			        {
				        var go = hit.collider.gameObject;
				        var hitable = go.GetComponent<IHitable>();
				        if (hitable == null)
				        {
					        // A collider without IHitable can point to its hitable object through
					        // a HitableReference.
					        var reference = go.GetComponent<HitableReference>();
					        if (reference != null)
						        hitable = reference.HitableObject.GetComponent<IHitable>();
				        }

				        if (hitable != null)
				        {
					        MaterialType matType = hitable.GetMaterialType();
					        PlayHitSound(matType);
					        // Hits with a multiplier of 1.
					        hitable.Hit(SelectedItem.Item, 1f);

					        if (hitable != null && hitable.NeedShowDamage())
					        {
						        // Shown as current over maximum, for example "40/100".
						        var content = hitable.GetHp() + "/" + hitable.GetMaxHp();
						        Player.PlayerUiController.ShowLogText(content);
					        }
				        }
				        else
				        {
					        // Something was hit but it cannot be damaged, so the air sound plays.
					        PlayHitSound(MaterialType.None);
				        }
			        }
		        }
		        else
		        {
			        PlayHitSound(MaterialType.None);
		        }
	        }
	    }

	    private void PlayHitSound(MaterialType matType)
	    {
		    // Only ItemTool items have sounds, and only the four material types listed here choose
		    // one.
		    var meleeModel = SelectedItem.Item as ItemTool;
		    
		    if (meleeModel != null)
		    {
			    if (matType == MaterialType.Wood)
				    GameManager.SoundManager.PlayGameFx(meleeModel.AttackWoodSound);
			    if (matType == MaterialType.Stone)
				    GameManager.SoundManager.PlayGameFx(meleeModel.AttackStoneSound);
			    if (matType == MaterialType.Meat)
				    GameManager.SoundManager.PlayGameFx(meleeModel.AttackBodySound);
			    if (matType == MaterialType.None)
				    GameManager.SoundManager.PlayGameFx(meleeModel.AttackAirSound);
		    }
	    }
        
	    public override void ManualUpdate(float deltaTime)
        {
	        base.ManualUpdate(deltaTime);
        }
        
    }
}
