/*
 * Routes input from on-screen buttons and from the keyboard and joystick controllers to command
 * objects that Initialize builds once around the shared GameManager. Initialize must run before
 * any handler, because every handler calls Run on a command field that stays null until then. The
 * stick and acceleration handlers check the player's CarController on each call and send the
 * vector to the car commands when it is set, otherwise to the on-foot commands. The X, Y, A and B
 * handlers go through slots that alias some of these commands.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.PlayerControls.InputCommands;
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls
{
    public class InputPlayerBinder : MonoBehaviour
    {

        /// <summary>
        /// Builds one instance of each command, and the handlers reuse these instances for the life
        /// of the component instead of creating new ones for each input.
        /// </summary>
        public void Initialize(GameManager gameManager)
        {
            _runCommand = new RunCommand(gameManager);
            _stopRunCommand = new StopRunCommand(gameManager);
            _jumpCommand = new JumpCommand(gameManager);
            _moveCommand = new MoveCommand(gameManager);
            _rotateCommand = new RotateCommand(gameManager);
            _openMapCommand = new OpenMapCommand(gameManager);
            _openInventoryCommand = new OpenInventoryCommand(gameManager);
            _openCraftCommand = new OpenCraftCommand(gameManager);
            _useCommand = new UseCommand(gameManager);
            _stopUseCommand = new StopUseCommand(gameManager);
            _attackCommand = new AttackCommand(gameManager);
            _getItemFromGroundCommand = new GetItemFromGroundCommand(gameManager);
            _reloadCommand = new ReloadCommand(gameManager);
            _openShopCommand = new OpenShopCommand(gameManager);
            _autoAimCommand = new AutoAimCommand(gameManager);
            _moveCarCommand = new MoveCarCommand(gameManager);
            _rotateCarCommand = new RotateCarCommand(gameManager);
            _changeCarLightStateCommand = new ChangeCarLightStateCommand(gameManager);

            // The face buttons share instances with the named handlers, so XButtonPressed and
            // AttackButtonClicked run the same AttackCommand; pointing a slot at another command
            // remaps that button.
            _xButtonCommand = _attackCommand;
            _yButtonCommand = _getItemFromGroundCommand;
            _aButtonCommand = _jumpCommand;
            _bButtonCommand = _openInventoryCommand;

            // The player is read once here, and the car checks below use this reference rather
            // than looking it up again.
            _playerViewController = gameManager.LevelManager.Player;
        }

        #region Buttons

        /// <summary>
        /// Pressing runs RunCommand and releasing runs StopRunCommand; the joystick controller
        /// calls this with null for go.
        /// </summary>
        public void RunButtonPressed(GameObject go, bool pressed)
        {
            if (pressed)
                _runCommand.Run();
            else
                _stopRunCommand.Run();
        }

        public void JumpButtonClicked(GameObject go) { _jumpCommand.Run(); }

        /// <summary>
        /// Uses the same press and release split for use; the keyboard (E) and joystick (A)
        /// controllers call this with null for go.
        /// </summary>
        public void UseButtonPressed(GameObject go, bool pressed) 
        {
            if (pressed)
                _useCommand.Run();
            else
                _stopUseCommand.Run();
        }

        public void MapButtonClicked(GameObject go) { _openMapCommand.Run(); }

        public void InventoryButtonClicked(GameObject go) { _openInventoryCommand.Run(); }

        public void AttackButtonClicked(GameObject go) { _attackCommand.Run(); }        
        
        public void GetItemFromGroundClicked(GameObject go) { _getItemFromGroundCommand.Run(); }

        public void CraftButtonClicked(GameObject go) { _openCraftCommand.Run(); }

        public void ReloadButtonClicked(GameObject go) { _reloadCommand.Run(); }
        public void AutoAimButtonClicked(GameObject go) { _autoAimCommand.Run(); }

        public void ShopButtonClicked(GameObject go) { _openShopCommand.Run(); }

        /// <summary>
        /// Holding sends Vector2.left to the rotate command and releasing sends Vector2.zero;
        /// RightRotateCarClicked uses the same command with Vector2.right.
        /// </summary>
        public void LeftRotateCarClicked(GameObject go, bool pressed) { _rotateCarCommand.Run(pressed ? Vector2.left : Vector2.zero); }

        public void RightRotateCarClicked(GameObject go, bool pressed) { _rotateCarCommand.Run(pressed ? Vector2.right : Vector2.zero); }

        /// <summary>
        /// Forward and back share MoveCarCommand, sending Vector2.up or Vector2.down while held and
        /// Vector2.zero on release.
        /// </summary>
        public void MoveForwardCarClicked(GameObject go, bool pressed) { _moveCarCommand.Run(pressed ? Vector2.up : Vector2.zero); }

        public void MoveBackCarClicked(GameObject go, bool pressed) { _moveCarCommand.Run(pressed ? Vector2.down : Vector2.zero); }

        public void CarLightClicked(GameObject go) { _changeCarLightStateCommand.Run(); }

        /// <summary>
        /// Leaving the car runs the same StopUseCommand as releasing the use button.
        /// </summary>
        public void LeaveCarClicked(GameObject go) { _stopUseCommand.Run(); }

        public void XButtonPressed() { _xButtonCommand.Run(); }

        public void YButtonPressed() { _yButtonCommand.Run(); }

        public void AButtonPressed() { _aButtonCommand.Run(); }

        public void BButtonPressed() { _bButtonCommand.Run(); }

        #endregion
        #region Accelerometer

        /// <summary>
        /// Passes the nullable vector straight to MoveCommand without the car check that the
        /// handlers below make.
        /// </summary>
        public void LeftStickChanged(Vector2? value)
        {
            _moveCommand.Run(value);
        }

        public void RightStickChanged(Vector2 value)
        {
            _rotateCommand.Run(value);
        }
        #endregion Accelerometer

        #region Virtual Joysticks
        /// <summary>
        /// The keyboard controller feeds this and sends null after release. In a car the same
        /// vector goes to both car commands, so W+D as (20, 20) drives move and rotate from one
        /// value.
        /// </summary>
        public void LeftAccelerationChanged(Vector2? value)
        {
            if (_playerViewController.WorldInteractionController.CarController == null)
                _moveCommand.Run(value);
            else
            {
                _moveCarCommand.Run(value);
                _rotateCarCommand.Run(value);
            }
        }

        /// <summary>
        /// While a car is set, right-side input is dropped because there is no car branch.
        /// </summary>
        public void RightAccelerationChanged(Vector2 value)
        {
            if (_playerViewController.WorldInteractionController.CarController == null)
                _rotateCommand.Run(value);

        }

        #endregion Virtual Joysticks

        #region Joysticks

        /// <summary>
        /// A joystick left stick vector goes either to on-foot movement or to car movement, never
        /// both.
        /// </summary>
        public void JoystickLeftStickChanged(Vector2? value)
        {
            if (_playerViewController.WorldInteractionController.CarController == null)
                _moveCommand.Run(value);
            else
                _moveCarCommand.Run(value);
        }

        /// <summary>
        /// Chooses between on-foot rotation and car rotation the same way; the joystick controller
        /// has already scaled the value by 0.05.
        /// </summary>
        public void JoystickRightStickChanged(Vector2 value)
        {
            if (_playerViewController.WorldInteractionController.CarController == null)
                _rotateCommand.Run(value);
            else
                _rotateCarCommand.Run(value);
        }
        #endregion Joysticks

        #region Fields

        private RunCommand _runCommand;
        private StopRunCommand _stopRunCommand;
        private JumpCommand _jumpCommand;
        private MoveCommand _moveCommand;
        private RotateCommand _rotateCommand;
        private OpenMapCommand _openMapCommand;
        private OpenInventoryCommand _openInventoryCommand;
        private OpenCraftCommand _openCraftCommand;
        private UseCommand _useCommand;
        private StopUseCommand _stopUseCommand;
        private AttackCommand _attackCommand;
        private GetItemFromGroundCommand _getItemFromGroundCommand;
        private ReloadCommand _reloadCommand;
        private OpenShopCommand _openShopCommand;
        private AutoAimCommand _autoAimCommand;
        private MoveCarCommand _moveCarCommand;
        private RotateCarCommand _rotateCarCommand;
        private ChangeCarLightStateCommand _changeCarLightStateCommand;

        private BaseCommand _xButtonCommand;
        private BaseCommand _yButtonCommand;
        private BaseCommand _aButtonCommand;
        private BaseCommand _bButtonCommand;

        private PlayerViewController _playerViewController;

        #endregion Fields
    }
}
