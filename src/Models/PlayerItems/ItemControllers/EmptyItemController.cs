/*
 * Bare-hands controller: it holds no selected item, shows the simple HUD on enable, and plays the
 * hands attack animation after the base attack handling.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Models.BaseBuildingModels;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.MapConstructions;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
    public class EmptyItemController : BaseItemController
    {
        protected override void OnControllerInitialize()
        {
            base.OnControllerInitialize();
            
            // Cleared after base initialization so that bare hands hold no item.
            SelectedItem = null;
        }

        protected override void OnControllerEnable()
        {
            base.OnControllerEnable();
            GameManager.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Simple");
        }

        public override void AttackClicked()
        {
            base.AttackClicked();
            HandsController.SetAnimation(HandsAnimationType.Attack);
        }
    }
}
