/*
 * Polls joystick axes and buttons through Unity's Input and forwards them to an InputPlayerBinder
 * on each ProcessInput call. Axis readings are held in fields only for one call and zeroed at its
 * end. Two flags remember whether a stick was active, so its release is reported once.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.Controllers.PlayerControls
{
    public class JoystickInputController
    {
        #region Methods

        public void ProcessInput(InputPlayerBinder inputPlayerBinder)
        {
            // A value within 0.01 of zero counts as dead zone and leaves the component at 0; for
            // example, a drift of 0.005 sends nothing.
            if (Math.Abs(Input.GetAxis("Joystick Horizontal 1")) > 0.01f)
                _moveVector.x = Input.GetAxis("Joystick Horizontal 1");
            if (Math.Abs(Input.GetAxis("Joystick Vertical 1")) > 0.01f)
                _moveVector.y = Input.GetAxis("Joystick Vertical 1");
            if (Math.Abs(Input.GetAxis("Joystick Horizontal 2")) > 0.01f)
                _rotateVector.x = Input.GetAxis("Joystick Horizontal 2");
            if (Math.Abs(Input.GetAxis("Joystick Vertical 2")) > 0.01f)
                _rotateVector.y = Input.GetAxis("Joystick Vertical 2");
            if (Input.GetButtonDown("Joystick B"))
                inputPlayerBinder.BButtonPressed();
            if (Input.GetButtonDown("Joystick X"))
                inputPlayerBinder.XButtonPressed();
            if (Input.GetButtonDown("Joystick Y"))
                inputPlayerBinder.YButtonPressed();
            // Joystick A drives use and stop-use on press and release, not the A face-button slot.
            if (Input.GetButtonDown("Joystick A"))
                inputPlayerBinder.UseButtonPressed(null, true);
            else
            {
                if (Input.GetButtonUp("Joystick A"))
                    inputPlayerBinder.UseButtonPressed(null, false);
            }
            // Holding button 5 runs, and releasing it stops running.
            if (Input.GetButtonDown("Joystick 5"))
                inputPlayerBinder.RunButtonPressed(null, true);
            else
            {
                if (Input.GetButtonUp("Joystick 5"))
                    inputPlayerBinder.RunButtonPressed(null, false);
            }
            // A non-zero left stick is sent on every call; the first call after it returns to zero
            // sends null once, then nothing until the stick moves again.
            if (_moveVector.sqrMagnitude > 0f)
            {
                _hasChanged = true;
                inputPlayerBinder.JoystickLeftStickChanged(_moveVector);
            }
            else if (_hasChanged)
            {
                _hasChanged = false;
                inputPlayerBinder.JoystickLeftStickChanged(null);
            }
            _moveVector.x = 0f;
            _moveVector.y = 0f;
            // The right stick follows the same pattern, scaled down so full deflection of 1
            // becomes 0.05.
            if (_rotateVector.sqrMagnitude > 0f)
            {
                _rotateHasChanged = true;
                inputPlayerBinder.JoystickRightStickChanged(_rotateVector * JoystickRotationRate);
            }
            else if (_rotateHasChanged)
            {
                _rotateHasChanged = false;
                inputPlayerBinder.JoystickRightStickChanged(Vector2.zero);
            }
            _rotateVector.x = 0f;
            _rotateVector.y = 0f;
        }
        #endregion Methods

        #region Properties

        private bool _hasChanged;

        private bool _rotateHasChanged;

        private Vector2 _moveVector = new Vector2(0f, 0f);

        private Vector2 _rotateVector = new Vector2(0f, 0f);

        private const float JoystickRotationRate = 0.05f;

        #endregion Properties
    }
}
