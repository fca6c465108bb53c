/*
 * Mirrors the equipped firearm's ammunition in the HUD. It subscribes to the equipment
 * controller's OnAmmoChange event and shows the loaded count, the total, the ammo icon and a fill
 * bar. It hides itself when no weapon is passed.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class UiAmmoWidget : UiBaseWidget
    {
        public UILabel AmmoLabel;
        public UISprite IconSprite;
        public UISprite FilledSprite;

        private PlayerViewController _playerViewController;
        private int _oldAmmoCount;

        protected override void OnInitialize()
        {
            _playerViewController = GameManager.LevelManager.Player;
            _playerViewController.PlayerEquipmentController.OnAmmoChange += OnAmmoChange;
            Disable();
        }

        private void OnAmmoChange(ItemFirearm weaponItem, int ammo, int fullAmmo, ItemAmmo ammoItem)
        {
            // A negative fullAmmo keeps the last known total. After a total of 60, an event with
            // ammo 12 and fullAmmo -1 shows "12/60".
            if (fullAmmo >= 0) _oldAmmoCount = fullAmmo;
            if (weaponItem != null)
            {
                AmmoLabel.text = ammo + "/" + _oldAmmoCount;
                IconSprite.spriteName = ammoItem.Icon;
                GameHelper.SetSpriteSizeByHeight(IconSprite, 80, 80);
                // The cast avoids integer division, so 12 rounds out of a MaxAmmo of 30 gives a
                // fill of 0.4.
                FilledSprite.fillAmount = (float) ammo / weaponItem.MaxAmmo;
                Enable();
            }
            else Disable();
        }

        void OnDestroy()
        {
            _playerViewController.PlayerEquipmentController.OnAmmoChange -= OnAmmoChange;
        }
    }
}
