/*
 * Construction HUD buttons: plus, minus, rotate and grid clicks go to the player's equipment
 * controller. The widget keeps its own grid-mode flag, which starts on. The grid button is colored
 * translucent red while the mode is on and translucent light blue while it is off.
 */
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class UiConstructionButtonsView : UiBaseWidget
    {
        public GameObject MinusButton;
        public GameObject PlusButton;
        public GameObject RotateItemButton;
        public GameObject GridButton;

        private Color _gridActive;
        private Color _gridInactive;

        private bool _gridMode;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            UIEventListener.Get(PlusButton).onClick += PlusButtonClicked;
            UIEventListener.Get(MinusButton).onClick += MinusButtonClicked;
            UIEventListener.Get(RotateItemButton).onClick += RotateItemButtonClicked;
            UIEventListener.Get(GridButton).onClick += GridButtonClicked;

            _gridMode = true;
            _gridInactive = new Color(0.2784314f, 0.81960785f, 1f, 0.39215687f);
            _gridActive = new Color(1f, 0.15686275f, 0.15686275f, 0.39215687f);
            // Colors the button for the initial grid mode.
            GridButton.GetComponent<ButtonController>().BackgroundSprite.color = !_gridMode ? _gridInactive : _gridActive;
        }

        public void EnablePlusMinusButton()
        {
            PlusButton.SetActive(true);
            MinusButton.SetActive(true);
        }
        public void DisalbePlusMinusButton()
        {
            PlusButton.SetActive(false);
            MinusButton.SetActive(false);
        }

        /// <summary>
        /// Only shows or hides the grid button; the grid-mode flag and its color are kept.
        /// </summary>
        public void SetGridState(bool isEnabled)
        {
            GridButton.SetActive(isEnabled);
        }

        //========================================================================

        private void PlusButtonClicked(GameObject go)
        {
            GameManager.LevelManager.Player.PlayerEquipmentController.PlusClicked();
        }

        private void MinusButtonClicked(GameObject go)
        {
            GameManager.LevelManager.Player.PlayerEquipmentController.MinusClicked();
        }

        private void RotateItemButtonClicked(GameObject go)
        {
            GameManager.LevelManager.Player.PlayerEquipmentController.RotateClicked();
        }

        private void GridButtonClicked(GameObject go)
        {
            // The local flag is flipped first and the new value is sent, so the equipment
            // controller and the button color both follow this widget's flag.
            _gridMode = !_gridMode;
            GameManager.LevelManager.Player.PlayerEquipmentController.GridClicked(_gridMode);
            GridButton.GetComponent<ButtonController>().BackgroundSprite.color = !_gridMode ? _gridInactive : _gridActive;
        }
    }
}
