/*
 * Weapon HUD: initializes and shows the ammo widget and sends reload button clicks to the player's
 * input binder.
 */
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class UiWeaponViewHud : UiBaseWidget
    {
        public UiAmmoWidget AmmoWidget;

        public GameObject ReloadButton;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            AmmoWidget.Initialize(GameManager);
            AmmoWidget.Enable();

            UIEventListener.Get(ReloadButton).onClick += GameManager.LevelManager.Player.InputController.InputPlayerBinder.ReloadButtonClicked;
        }     
    }
}
