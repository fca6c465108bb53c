/*
 * Gathers player input each frame from a joystick, the keyboard and touches, and passes it to one
 * InputPlayerBinder. A touch that begins on the left half, above the bottom fifth, becomes a
 * floating movement stick. Its raw pixel offset from the touch-down point is sent as the left
 * stick, and the same position is raised through OnJoystickPositionChangedEvent. A touch on the
 * right half sends its per-frame drag, converted to full rotations using the screen's DPI.
 * EmulateProcessTouches reproduces the same rules with mouse button 0.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls
{
    public class InputController
    {
        private KeyboardInputController _keyboardInputController;
        private JoystickInputController _joystickInputController;
        [HideInInspector]
        public UnityEngine.Vector2 LeftFingerCenter;
        [HideInInspector]
        public UnityEngine.Vector2 RightFingerCenter;

        public InputPlayerBinder InputPlayerBinder;
        

        /// <summary>
        /// A null position means the stick was released.
        /// </summary>
        public delegate void JoystickPositionChangedEvent(Vector2? position);

        private const float InchesPerFullRotation = 3f;
        private float _pixelsPerFullRotation;

        public JoystickPositionChangedEvent OnJoystickPositionChangedEvent;

        /// <summary>
        /// -1 means no finger owns that side.
        /// </summary>
        private int _rightFingerId = -1;
        private int _leftFingerId = -1;

        public InputController(GameManager gameManager)
        {
            _keyboardInputController = new KeyboardInputController();
            _joystickInputController = new JoystickInputController();
            
            InputPlayerBinder = new InputPlayerBinder();
            InputPlayerBinder.Initialize(gameManager);
            
            // A drag of three inches is one full rotation; at 320 DPI, 960 pixels, so a 96-pixel
            // drag gives 0.1.
            _pixelsPerFullRotation = InchesPerFullRotation * Screen.dpi;
        }

        public void ManualUpdate(float deltaTime)
        {
             // All three sources write to the same binder in this order every frame.
             _joystickInputController.ProcessInput(InputPlayerBinder);
            _keyboardInputController.ProcessInput(InputPlayerBinder);
            ProcessTouches();
        }

        private void ProcessTouches()
        {
            foreach (Touch t in Input.touches)
            {
                if (t.phase == TouchPhase.Began)
                {
                    if (t.position.x < Screen.width / 2f)
                    {
                        if (t.position.y > Screen.height / 5f) // isn't 0 and is from bottom
                        {
                            _leftFingerId = t.fingerId;
                            LeftFingerCenter = t.position;

                            if (OnJoystickPositionChangedEvent != null)
                                OnJoystickPositionChangedEvent(t.position);
                        }
                    }
                    else
                    {
                        // Any height on the right half starts rotation tracking.
                        _rightFingerId = t.fingerId;
                        RightFingerCenter = t.position;
                    }
                }
                else if (t.phase == TouchPhase.Moved)
                {
                    // The offset is passed in pixels without scaling.
                    if (t.fingerId == _leftFingerId)
                    {
                        LeftAccelerateChanged(t.position - LeftFingerCenter);

                        if (OnJoystickPositionChangedEvent != null)
                            OnJoystickPositionChangedEvent(t.position);
                    }

                    if (t.fingerId == _rightFingerId)
                    {
                        RightAccelerateChanged(
                            (t.position - RightFingerCenter) / _pixelsPerFullRotation);
                        // Re-centring here is what makes the next delta incremental.
                        RightFingerCenter = t.position;
                    }
                }
                else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    // Releasing the left finger sends null so the binder can stop movement.
                    if (t.fingerId == _leftFingerId)
                    {
                        _leftFingerId = -1;
                        LeftAccelerateChanged(null);

                        if (OnJoystickPositionChangedEvent != null)
                            OnJoystickPositionChangedEvent(null);
                    }

                    // Releasing the right finger sends nothing, because rotation ends once no
                    // further deltas arrive.
                    if (t.fingerId == _rightFingerId)
                        _rightFingerId = -1;
                }
            }
        }
        
        /// <summary>
        /// Uses id 1 for whichever side the mouse pressed. On release it always raises a null
        /// joystick event and frees both sides.
        /// </summary>
        private void EmulateProcessTouches()
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (Input.mousePosition.x < Screen.width / 2f)
                {
                    if (Input.mousePosition.y > Screen.height / 5f) // isn't 0 and is from bottom
                    {
                        _leftFingerId = 1;
                        LeftFingerCenter = Input.mousePosition;

                        if (OnJoystickPositionChangedEvent != null)
                            OnJoystickPositionChangedEvent(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
                    }
                }
                else
                {
                    _rightFingerId = 1;
                    RightFingerCenter = Input.mousePosition;
                }
            }
            else if (Input.GetMouseButton(0))
            {
                if (_leftFingerId != -1)
                {
                    LeftAccelerateChanged(new Vector2(Input.mousePosition.x, Input.mousePosition.y) - LeftFingerCenter);

                    if (OnJoystickPositionChangedEvent != null)
                        OnJoystickPositionChangedEvent(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
                }

                if (_rightFingerId != -1)
                {
                   RightAccelerateChanged(
                        (new Vector2(Input.mousePosition.x, Input.mousePosition.y) - RightFingerCenter) / _pixelsPerFullRotation);
                    RightFingerCenter = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                
                if (_leftFingerId != -1)
                    LeftAccelerateChanged(null);
               
                

                if (OnJoystickPositionChangedEvent != null)
                    OnJoystickPositionChangedEvent(null);
                
                _leftFingerId = -1;
                _rightFingerId = -1;
            }
        }

        /// <summary>
        /// Forwards the movement stick value, with null meaning released.
        /// </summary>
        public void LeftAccelerateChanged(Vector2? value)
        {
            InputPlayerBinder.LeftStickChanged(value);
        }

        /// <summary>
        /// Forwards the rotation delta measured in full rotations.
        /// </summary>
        public void RightAccelerateChanged(Vector2 value)
        {
            InputPlayerBinder.RightStickChanged(value);
        }
    }
}
