/*
 * Rifle firearm controller whose reload plays the reload animation and passes 3 to ReloadWeapon.
 */
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
	public class RifleItemController : FireWeaponController
    {
	    public override void ReloadClicked()
	    {
		    base.ReloadClicked();
		    HandsController.SetAnimation(HandsAnimationType.Reload);
		    
		    GunController.ReloadWeapon(3f);
	    }
    }
}
