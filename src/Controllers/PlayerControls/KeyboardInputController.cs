/*
 * Turns WASD, LeftShift and a few other keys into binder calls on each ProcessInput call, using
 * the same held-vector and one-time release pattern as the joystick controller.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls
{
    public class KeyboardInputController
    {

        public void ProcessInput(InputPlayerBinder inputPlayerBinder)
        {
            // W gives y = 20, or 100 with LeftShift held; S gives -20 only when W is up, and A
            // wins over D, so W+Shift+D yields (20, 100).
            if (Input.GetKey(KeyCode.W))
            {
                if (Input.GetKey(KeyCode.LeftShift))
                    _moveVector.y = 100f;
                else
                    _moveVector.y = 20f;
            }
            else
            {
                if (Input.GetKey(KeyCode.S))
                    _moveVector.y = -20f;
            }
            if (Input.GetKey(KeyCode.A))
            {
                _moveVector.x = -20f;
            }
            else
            {
                if (Input.GetKey(KeyCode.D))
                    _moveVector.x = 20f;
            }
            // While any movement key is held the vector is sent on every call; the first call with
            // none held sends null once.
            if (_moveVector.sqrMagnitude > 0f)
            {
                _hasChanged = true;
                inputPlayerBinder.LeftAccelerationChanged(_moveVector);
            }
            else if (_hasChanged)
            {
                _hasChanged = false;
                inputPlayerBinder.LeftAccelerationChanged(null);
            }

            _moveVector.x = 0f;
            _moveVector.y = 0f;

            if (Input.GetKeyDown(KeyCode.E))
                inputPlayerBinder.UseButtonPressed(null, true);
            else
                if (Input.GetKeyUp(KeyCode.E))
                inputPlayerBinder.UseButtonPressed(null, false);
            // I, F, Space and Q go through the B, Y, A and X slots, which Initialize binds to
            // inventory, pick-up, jump and attack.
            if (Input.GetKeyDown(KeyCode.I))
                inputPlayerBinder.BButtonPressed();
            if (Input.GetKeyDown(KeyCode.F))
                inputPlayerBinder.YButtonPressed();
            if (Input.GetKeyDown(KeyCode.Space))
                inputPlayerBinder.AButtonPressed();
            if (Input.GetKeyDown(KeyCode.Q))
                inputPlayerBinder.XButtonPressed();
        }

        #region Properties

        private bool _hasChanged;
        private Vector2 _moveVector = new Vector2(0f, 0f);

        #endregion Properties
    }
}
