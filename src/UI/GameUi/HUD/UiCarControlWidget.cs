/*
 * Car driving controls. At initialization the widget hides itself, wires its turn, accelerate,
 * brake, leave and lights buttons to the player's input binder, and starts the gas widget. Each
 * frame it refreshes the gas level while the player has a car controller. The lights icon is white
 * when the car's headlight object is active and black otherwise.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class UiCarControlWidget : UiBaseWidget
    {
        public GameObject LeftTurnButton;
        public GameObject RightTurnButton;
        public GameObject AccelButton;
        public GameObject BrakeButton;
        public GameObject LeaveCarButton;
        public GameObject CarLightsButton;

        public UiCarGasWidget CarGasLevelWidget;

        private PlayerViewController _playerViewController;

        //========================================================================

        protected override void OnInitialize()
        {
            _playerViewController = GameManager.LevelManager.Player;
            Disable();

            // Steering and pedals use onPress, which NGUI fires on both press and release, so the
            // binder can tell when a button is held; leaving and lights react to single clicks.
            UIEventListener.Get(LeftTurnButton).onPress += _playerViewController.InputController.InputPlayerBinder.LeftRotateCarClicked;
            UIEventListener.Get(RightTurnButton).onPress += _playerViewController.InputController.InputPlayerBinder.RightRotateCarClicked;
            UIEventListener.Get(AccelButton).onPress += _playerViewController.InputController.InputPlayerBinder.MoveForwardCarClicked;
            UIEventListener.Get(BrakeButton).onPress += _playerViewController.InputController.InputPlayerBinder.MoveBackCarClicked;
            UIEventListener.Get(LeaveCarButton).onClick += _playerViewController.InputController.InputPlayerBinder.LeaveCarClicked;
            UIEventListener.Get(CarLightsButton).onClick += _playerViewController.InputController.InputPlayerBinder.CarLightClicked;

            CarGasLevelWidget.Initialize(GameManager);
            CarGasLevelWidget.Enable();

            // The icon starts black, the same color RefreshCarLightsButton uses for lights off.
            CarLightsButton.GetComponent<ButtonController>().IconSprite.color = Color.black;
        }

        private void Update()
        {
            // With no car controller the gas refresh is skipped, leaving the last shown level.
            if (_playerViewController != null && _playerViewController.WorldInteractionController.CarController != null)
                CarGasLevelWidget.Refresh(_playerViewController.WorldInteractionController.CarController);
        }

        public void RefreshCarLightsButton()
        {
            // Without a car the icon color is left as it was.
            if (_playerViewController != null && _playerViewController.WorldInteractionController.CarController != null)
            {
                if (_playerViewController.WorldInteractionController.CarController.CarHeadlightGo.activeSelf)
                    CarLightsButton.GetComponent<ButtonController>().IconSprite.color = Color.white;
                else
                    CarLightsButton.GetComponent<ButtonController>().IconSprite.color = Color.black;
            }
        }

        void OnEnable()
        {
            // OnEnable can run before OnInitialize has set the player; the null check in
            // RefreshCarLightsButton covers that case.
            RefreshCarLightsButton();
        }

        private void OnDestroy()
        {
            
        }
    }
}
