/*
 * Mode buttons for inventory, crafting and auto-aim, whose clicks go to the player's input binder.
 * The widget can also open the player panel with its craft panel requested. It recolors the
 * auto-aim button translucent red when the mode is on and translucent light blue when it is off.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class UiModeButtonsView : UiBaseWidget
    {
        public GameObject InventoryButton;
        public GameObject CraftButton;
        public GameObject AutoAimButton;

        private PlayerViewController _player;

        private Color _aimActive;
        private Color _aimInactive;

        //=======================================================================

        protected override void OnInitialize()
        {
            base.OnInitialize();

            _player = GameManager.LevelManager.Player;
            UIEventListener.Get(InventoryButton).onClick += _player.InputController.InputPlayerBinder.InventoryButtonClicked;
            UIEventListener.Get(AutoAimButton).onClick += _player.InputController.InputPlayerBinder.AutoAimButtonClicked;
            UIEventListener.Get(CraftButton).onClick += _player.InputController.InputPlayerBinder.CraftButtonClicked;
            _aimInactive = new Color(0.2784314f, 0.81960785f, 1f, 0.39215687f);
            // Neither color is applied here, so the auto-aim button keeps its scene color until
            // ChangeAutoAimModeButtonState is first called.
            _aimActive = new Color(1f, 0.15686275f, 0.15686275f, 0.39215687f);
        }

        public void InventoryButtonClicked(GameObject go)
        {
            var panel = _player.PlayerUiController.GameScreenView.PlayerPanel;
            // The "craft_panel" entry set to true is passed as a show parameter; the bag slots are
            // refreshed after showing so they reflect the current inventory.
            panel.ShowWithParams(
                new System.Collections.Generic.Dictionary<string, object>()
                {
                    {"craft_panel", true}
                }
                );
            _player.PlayerUiController.GameScreenView.PlayerPanel.BagInventorySlotsPanel.Refresh();
        }

        public void ChangeAutoAimModeButtonState(bool newMode)
        {
            AutoAimButton.GetComponent<ButtonController>().BackgroundSprite.color = !newMode ? _aimInactive : _aimActive;
        }
    }
}
