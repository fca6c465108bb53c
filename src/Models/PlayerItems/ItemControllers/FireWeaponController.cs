/*
 * Drives a held firearm. Selecting it spawns the in-hand model under the hands' weapon placer,
 * caches its GunController and ammo item, and reports ammo counts. Attacks cast a ray from the
 * screen centre. Reloads move rounds from the inventory into the selected item's AmmoAmount.
 * WeaponItem, AmmoItem and GunController are assigned only in OnItemWasSelected, so the attack and
 * reload paths rely on a selection having happened. Each ammo change is pushed through
 * OnAmmoChange when something is subscribed.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.WeaponControllers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
    public class FireWeaponController : BaseItemController
    {
        protected ItemFirearm WeaponItem;
        protected ItemAmmo AmmoItem;

        protected GunController GunController;

        protected override void OnControllerEnable()
        {
            base.OnControllerEnable();

            // Switches the game screen to the weapon HUD layout every time this controller is
            // enabled.
            GameManager.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Weapon");
        }

        protected override void OnItemWasSelected(ItemHolder itemHolder)
        {
            WeaponItem = SelectedItem.Item as ItemFirearm;
            HandsController.InstantiatedWeapon = GameResourcesManager.InstantiateFromReferenceScaleSaving(WeaponItem.InHandPrefab, HandsController.WeaponPlacer);
            HandsController.SetAnimation(HandsAnimationType.Idle);

            GunController = HandsController.InstantiatedWeapon.GetComponent<GunController>();
            GunController.Initialize(Player);

            // The ammo definition is looked up by the name stored on the weapon. The as-cast
            // leaves AmmoItem null if the pool returns a type other than ItemAmmo.
            AmmoItem = FactoryManager.ItemBasePool.GetItem(WeaponItem.Ammo) as ItemAmmo;
            
            // Sends the magazine count and the reserve held in the inventory, so subscribers start
            // with the current numbers.
            if (Player.PlayerEquipmentController.OnAmmoChange != null)
                Player.PlayerEquipmentController.OnAmmoChange(WeaponItem, SelectedItem.AmmoAmount, Player.InventoryController.PlayerInventory.GetAmountResourceByName(WeaponItem.Ammo), AmmoItem);
        }

        public override void ReloadFinished()
        {
            base.ReloadFinished();

            // Gives the number of rounds missing from a full magazine. For example, MaxAmmo 12
            // with 5 loaded gives 7. A full magazine returns without touching the inventory.
            var ammoNeed = WeaponItem.MaxAmmo - SelectedItem.AmmoAmount;
            if (ammoNeed == 0)
                return;

            var ammoHave = Player.InventoryController.PlayerInventory.GetAmountResourceByName(WeaponItem.Ammo);

            if (ammoHave == 0)
                return;

            // Loads the smaller of need and reserve. With need 7 and 20 in the bag, 7 move. With
            // need 7 and 4 in the bag, all 4 move. When need equals reserve, the else branch moves
            // that same count.
            if (ammoNeed < ammoHave)
            {
                SelectedItem.AmmoAmount += ammoNeed;
                Player.InventoryController.PlayerInventory.RemoveAmountResourceByName(WeaponItem.Ammo, ammoNeed);
            }
            else
            {
                SelectedItem.AmmoAmount += ammoHave;
                Player.InventoryController.PlayerInventory.RemoveAmountResourceByName(WeaponItem.Ammo, ammoHave);
            }

            if (Player.PlayerEquipmentController.OnAmmoChange != null)
                Player.PlayerEquipmentController.OnAmmoChange(WeaponItem, SelectedItem.AmmoAmount, Player.InventoryController.PlayerInventory.GetAmountResourceByName(WeaponItem.Ammo), AmmoItem);

            //обновление инвентаря
            Player.InventoryController.PlayerInventory.BagInventory.ChangedAndNeedsRefresh = true;
            // The quick slots are redrawn right away because the inventory ammo count has just
            // dropped.
            Player.PlayerUiController.GameScreenView.QuickSlotsPanel.Refresh();
        }

        public override void AttackClicked()
        {
            base.AttackClicked();

            var inMagazine = SelectedItem.AmmoAmount;

            // With an empty magazine only the empty sound plays. No animation, ray or decrement
            // happens.
            if (inMagazine == 0)
            {   
                GameManager.SoundManager.PlayGameFxForced(WeaponItem.EmptySound, 0f, 1f, false);
                return;
            }

            HandsController.SetAnimation(HandsAnimationType.Attack);
            GameManager.SoundManager.PlayGameFxForced(WeaponItem.ShotSound, 0f, 1f, false);
            GunController.MakeShotEffect();

            // Viewport point (0.5, 0.5) is the centre of the camera view at any resolution.
            var shotCenterRay = PlayerCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));

            RaycastHit info;
            // The ray ignores the player's own colliders and is capped at the weapon's ShootRange.
            // A miss still spends a round below.
            if (Player.WorldInteractionController.RaycastIgnorePlayer(shotCenterRay, out info, WeaponItem.ShootRange))
            {
                var shotObject = info.collider.gameObject.GetComponent<IHitable>();
                // Damage goes through IHitable with the ammo item and a multiplier of 1.
                // Separately, any Rigidbody on the hit object gets an impulse of 10 along the
                // normalized shot direction.
                if (shotObject != null)
                    shotObject.Hit(AmmoItem, 1f);


                var physicsObject = info.collider.gameObject.GetComponent<Rigidbody>();
                if (physicsObject != null)
                    physicsObject.AddForce(shotCenterRay.direction.normalized * 10f, ForceMode.Impulse);
            }

            SelectedItem.AmmoAmount--;

            if (Player.PlayerEquipmentController.OnAmmoChange != null)
                Player.PlayerEquipmentController.OnAmmoChange(WeaponItem, SelectedItem.AmmoAmount, Player.InventoryController.PlayerInventory.GetAmountResourceByName(WeaponItem.Ammo), AmmoItem);

        }

        public override void ReloadClicked()
        {
            base.ReloadClicked();

            // Only the sound plays here. Rounds are moved into the magazine later, in
            // ReloadFinished.
            GameManager.SoundManager.PlayGameFx(WeaponItem.ReloadSound, 0f, 1f, false);
        }
    }
}
