/*
 * Runs a bow held by the player. On selection it resolves the arrow item named by the bow's Ammo.
 * An attack click with none of that ammo in the inventory only logs a message; otherwise it starts
 * a BowAttack whose attack-time event launches an arrow. Launching fires a pooled arrow along the
 * camera ray, removes one ammo, refreshes the bag and quick slots, and shows the nocked arrow
 * again after 0.2 seconds.
 */
using Assets.Scripts;
using Assets.Scripts.Controllers.Characters;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items.SpecialItems;
using Assets.Scripts.Models.PlayerItems.HandsControllers;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
    public class BowItemController : BaseItemController
    {
        private ItemArrow _arrowItem;

        private ItemBow _bowItem;

        protected override void OnControllerEnable()
        {
            base.OnControllerEnable();
            GameManager.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Simple");
        }

        protected override void OnItemWasSelected(ItemHolder itemHolder)
        {
            HandsController.SetAnimation(HandsAnimationType.Idle);
            _bowItem = SelectedItem.Item as ItemBow;
            _arrowItem = FactoryManager.ItemBasePool.GetItem(_bowItem.Ammo) as ItemArrow;
        }

        public override void AttackClicked()
        {
            var arrowCount = Player.InventoryController.PlayerInventory.GetAmountResourceByName(_bowItem.Ammo);
            // Checked before base.AttackClicked, so with no arrows neither the base attack
            // handling nor the attack animation runs.
            if (arrowCount == 0)
            {
                Player.PlayerUiController.ShowLogText(Localization.Get("no_arrows"));
                return;
            }

            base.AttackClicked();
            HandsController.SetAnimation(HandsAnimationType.Attack);
            Player.CurrentPlayerAction = new BowAttack();
            // Each click creates a new BowAttack, and OnAttack is attached to that instance after
            // Init has already been called on it.
            Player.CurrentPlayerAction.Init();
            (Player.CurrentPlayerAction as BowAttack).OnAttackTime += OnAttack;
        }

        private void OnAttack()
        {
            StartCoroutine(LaunchArrow());
        }

        private System.Collections.IEnumerator LaunchArrow()
        {
            GameManager.SoundManager.PlayGameFxForced(_bowItem.ShotSound, 0f, 1f, false);
            BowHandsController bowHands = HandsController as BowHandsController;
            bowHands.ArrowObject.SetActive(false);

            var instantiatedArrow = GameManager.LevelManager.ArrowsPool.CreateArrow(_arrowItem);
            // Ray through a viewport point just above centre (x 0.5, y 0.55). The arrow starts 2
            // units from the player along the ray and is initialised with 100 and the ray
            // direction.
            Ray hitRay = PlayerCamera.ViewportPointToRay(new Vector3(0.5f, 0.55f, 0.0f));
            instantiatedArrow.transform.position = Player.transform.position + hitRay.direction.normalized * 2f;
            instantiatedArrow.Init(100f, hitRay.direction);

            Player.InventoryController.PlayerInventory.RemoveAmountResourceByName(_bowItem.Ammo, 1);
            Player.InventoryController.PlayerInventory.BagInventory.ChangedAndNeedsRefresh = true;
            Player.PlayerUiController.GameScreenView.QuickSlotsPanel.Refresh();
            yield return new WaitForSeconds(0.2f);
            bowHands.ArrowObject.SetActive(true);
        }
    }
}
