/*
 * Pistol built on the shared firearm controller. Its in-hand object is renamed "gun", and
 * reloading plays the reload animation and passes 1.5 to ReloadWeapon.
 */
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
	public class PistolItemController : FireWeaponController
    {
	    protected override void OnItemWasSelected(ItemHolder itemHolder)
	    {
		    base.OnItemWasSelected(itemHolder);
		    
		    HandsController.InstantiatedWeapon.name = "gun";
	    }

	    public override void ReloadClicked()
	    {
		    base.ReloadClicked();
		    HandsController.SetAnimation(HandsAnimationType.Reload);
		    
		    GunController.ReloadWeapon(1.5f);
	    }
    }
}
