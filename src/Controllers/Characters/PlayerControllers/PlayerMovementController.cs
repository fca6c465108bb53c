/*
 * Turns stored input into CharacterController motion, camera rotation, fall damage and step
 * sounds. OnPlayerMove, OnRotation, OnPlayerJump and SetRunMode only record values. ManualUpdate,
 * called by the owner after Initialize, consumes them in order: vertical velocity, movement vector
 * on land or in water, rotation, then Move. While the player is in a car, only the sky camera is
 * kept aligned. In auto-aim mode with an animal nearby, the view and the movement are steered
 * toward that animal.
 */
using Assets.Scripts.Models.PlayerItems;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    public class PlayerMovementController : MonoBehaviour
    {
        public CharacterController CharacterController { get; private set; }
        public PlayerRespawnController RespawnController { get; private set; }
        /// <summary>
        /// Carries pitch, while the player's own transform carries yaw.
        /// </summary>
        public Transform CameraPivot;

        private Transform _cachedTransform;

        private PlayerViewController _playerViewController;
        private GameObject _skyCamera;
        private float _stepSoundTime;

        /// <summary>
        /// RotationX accumulates yaw in degrees as an offset from _originalRotation, and RotationY
        /// accumulates pitch, clamped to ±50 outside auto-aim.
        /// </summary>
        [HideInInspector]
        public float RotationX;
        [HideInInspector]
        public float RotationY;

        /// <summary>
        /// When set, skips step sounds, rotation and Move, and stops gravity from building up in
        /// the air.
        /// </summary>
        public bool Locked { get; set; }
        
        public bool RunMode { get; set; }

        public bool Jump { get; set; }

        public bool UnderWaterMode { get; set; }

        public bool InWaterMode { get; set; }

        public float Speed { get; set; }

        /// <summary>
        /// Scales land movement directly and rotation as (1 + value). Initialize sets it to 0,
        /// which zeroes land movement until it is raised.
        /// </summary>
        public float SensivityMult { get; set; }

        private Vector3 _moveInputVector = new Vector3(0, 0, 0);
        private Vector3 _moveDirectionPlayer = new Vector3(0, 0, 0);

        private const float RotationSpeedMultiplier = 7.0f;
        private const float MoveSpeedMultiplier = 10.0f;
        private const float FullRotationValue = 60f;
        /// <summary>
        /// Also serves as the minimum input and speed that trigger step sounds.
        /// </summary>
        private const float BackMoveCoefficient = 0.1f;

        private float _originalRotation = 0f;

        private const int MinimumY = -50;

        private const int MaximumY = 50;

        /// <summary>
        /// A unit vector toward the auto-aim target, rebuilt on every SetCurrentRotation and zero
        /// otherwise.
        /// </summary>
        private Vector3 _manualViewVector;

        /// <summary>
        /// The vertical speed added to movement. It grows negative while airborne and is read on
        /// landing for fall damage.
        /// </summary>
        private float _jumpVelocity;

        private Vector3 _playerPosChange;
        private Vector3 _playerPosPrev;

        public void Initialize(GameManager gameManager)
        {
            Speed = 4f;
            SensivityMult = 0f;
            RespawnController = new PlayerRespawnController();
            RespawnController.Initialize(gameManager);

            CharacterController = GetComponent<CharacterController>();
            _playerViewController = GetComponent<PlayerViewController>();
            _cachedTransform = transform;
            _originalRotation = _cachedTransform.rotation.eulerAngles.y;

            ResetPrevPosition();
        }

        /// <summary>
        /// The Jump flag is cleared only at the end, so during the jump frame UpdateVelocityJump
        /// sees it and does not zero the new velocity while still grounded.
        /// </summary>
        public void ManualUpdate(float deltaTime)
        {
            UpdateVelocityJump();
            if (!Locked)
                PlayMoveSounds();

            if (_playerViewController.WorldInteractionController.CarController == null)
            {
                if (InWaterMode)
                    MoveCharacterInWater();
                else
                    MoveCharacter();

                if (!Locked)
                {
                    SetCurrentRotation();
                    ApplyMoveVector();
                }
            }
            else
            {
                RotateSkyCamera();
            }

            Jump = false;
        }

        /// <summary>
        /// On landing with velocity below gravity's y, damage is v / g × 30. With g = -9.81 and v =
        /// -19.62 that is 2 × 30 = 60, while a softer landing only resets the velocity.
        /// </summary>
        private void UpdateVelocityJump()
        {
            if (CharacterController.isGrounded)
            {
                if (!Jump && Mathf.Abs(_jumpVelocity) > 0)
                {
                    if (_jumpVelocity < Physics.gravity.y)
                    {
                        _playerViewController.MakeDamage(_jumpVelocity / Physics.gravity.y * 60.0f / 2.0f);
                    }
                    _jumpVelocity = 0.0f;
                }
                ResetPrevPosition();
            }
            else if (!InWaterMode && !Locked)
            {
                // Gravity is integrated with smoothDeltaTime, the same step ApplyMoveVector uses.
                _jumpVelocity += Physics.gravity.y * Time.smoothDeltaTime;

                _playerPosChange += _playerViewController.CachedTransform.position - _playerPosPrev;
                _playerPosPrev = _playerViewController.CachedTransform.position;
            }
        }

        /// <summary>
        /// Axis input is boosted by its own size. An x of 0.5 gives Lerp(1, 10, 0.5) = 5.5, so 2.75
        /// × SensivityMult, clamped to ±1. Backward z is cut to 10%, run mode doubles the result,
        /// and gravity plus jump velocity are added per second.
        /// </summary>
        private void MoveCharacter()
        {
            // This overwrites the stored input, so forward 1 persists until OnPlayerMove is called
            // again.
            if (RunMode)
                _moveInputVector.z = 1;

            var vectorPowers = GetMultipliers(_moveInputVector);

            var xMove = _moveInputVector.x * Mathf.Lerp(1.0f, MoveSpeedMultiplier, vectorPowers.x);
            var zMove = _moveInputVector.z * Mathf.Lerp(1.0f, MoveSpeedMultiplier, vectorPowers.y);

            xMove *= SensivityMult;
            zMove *= SensivityMult;
            if (zMove < 0.0f) zMove *= BackMoveCoefficient;

            xMove = GameHelper.ConstrainToPlusMinusOne(xMove);
            zMove = GameHelper.ConstrainToPlusMinusOne(zMove);

            // In auto-aim only forward input is used, moving along the vector toward the animal.
            if (!_playerViewController.WorldInteractionController.AutoAimMode || _playerViewController.WorldInteractionController.NearAnimal == null)
                _moveDirectionPlayer = _playerViewController.CachedTransform.TransformDirection(new Vector3(xMove, 0, zMove));
            else
                _moveDirectionPlayer = _manualViewVector * zMove;

            // Flattened before gravity and jump velocity are added, so looking up or down never
            // lifts the player.
            _moveDirectionPlayer.y = 0;
            
            if (RunMode)
            {
                _moveDirectionPlayer *= 2f;
            }

            _moveDirectionPlayer *= Speed;

            _moveDirectionPlayer += Physics.gravity;
            _moveDirectionPlayer.y += _jumpVelocity;
        }

        /// <summary>
        /// Only forward input moves the player, at half speed, and no gravity is added. At the
        /// surface a direction with y above -0.2 is flattened and renormalized, so the player stays
        /// afloat unless looking clearly down. Underwater the full 3D direction is kept and jump
        /// velocity is dropped.
        /// </summary>
        private void MoveCharacterInWater()
        {
            var speedMultiplier = _moveInputVector.z;

            if (speedMultiplier < 0)
                speedMultiplier = 0;

            if (!_playerViewController.WorldInteractionController.AutoAimMode || _playerViewController.WorldInteractionController.NearAnimal == null)
                _moveDirectionPlayer = CameraPivot.transform.forward.normalized;
            else
                _moveDirectionPlayer = _manualViewVector;

            if (!UnderWaterMode)
            {
                if (_moveDirectionPlayer.y > -0.2f)
                    _moveDirectionPlayer.y = 0f;

                _moveDirectionPlayer.Normalize();
            } else _jumpVelocity = 0;

            _moveDirectionPlayer *= Speed * 0.5f * speedMultiplier;
        }

        /// <summary>
        /// Turns the per-second vector into this frame's step and adds the step's length, gravity
        /// included, to the walked rating. The vector is then zeroed, so it must be rebuilt each
        /// update.
        /// </summary>
        private void ApplyMoveVector()
        {
            var tempMove = _moveDirectionPlayer * Time.smoothDeltaTime;

            CharacterController.Move(tempMove);
            _playerViewController.PlayerStatsController.Ratings.PlayerWalked += tempMove.magnitude;

            _moveDirectionPlayer = Vector3.zero;
        }

        /// <summary>
        /// An x input of 0.1 gives Lerp(1, 7, 0.1) = 1.6, so 0.1 × 60 × 1.6 = 9.6 degrees times (1
        /// + SensivityMult). The input is consumed here. Slerp at 0.8 per frame eases toward the
        /// target, while auto-aim points the pivot straight at the animal instead.
        /// </summary>
        private void SetCurrentRotation()
        {
            var powers = GetMultipliers(_rotationValue);
            RotationX += _rotationValue.x * FullRotationValue * Mathf.Lerp(1.0f, RotationSpeedMultiplier, powers.x) * (1f + SensivityMult);
            RotationY += _rotationValue.z * FullRotationValue * Mathf.Lerp(1.0f, RotationSpeedMultiplier, powers.y) * (1f + SensivityMult);
            _rotationValue = Vector3.zero;
            _manualViewVector = Vector3.zero;

            if (_playerViewController.WorldInteractionController.AutoAimMode && _playerViewController.WorldInteractionController.NearAnimal != null)
            {
                var viewTargetPos = _playerViewController.WorldInteractionController.NearAnimal.CachedTransform.position;

                viewTargetPos.y += _playerViewController.WorldInteractionController.NearAnimal.AutoAimYOffset;
                _manualViewVector = viewTargetPos - CameraPivot.transform.position;
                _manualViewVector = Vector3.Normalize(_manualViewVector);

                CameraPivot.forward = _manualViewVector;
            }
            else
            {
                RotationY = Mathf.Clamp(RotationY, MinimumY, MaximumY);

                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, (_originalRotation + RotationX), 0), 0.8f);
                CameraPivot.localRotation = Quaternion.Slerp(CameraPivot.localRotation, Quaternion.Euler(-RotationY, 0, 0), 0.8f);
            }

            RotateSkyCamera();
        }

        /// <summary>
        /// Step timing is 3 / Speed seconds, so Speed 4 gives 0.75 s. Underwater it plays nothing
        /// and waits Speed seconds. Random.Range on ints excludes the maximum, giving swim_1 to
        /// swim_3 and ground_step_0 to ground_step_2.
        /// </summary>
        private void PlayMoveSounds()
        {
            if (_moveInputVector.magnitude > BackMoveCoefficient && Speed > BackMoveCoefficient)
            {
                if (_stepSoundTime <= 0)
                {
                    if (UnderWaterMode)
                    {
                        _stepSoundTime = Speed;
                    }
                    else
                    {
                        if (InWaterMode)
                        {
                            _playerViewController.GameManager.SoundManager.PlayGameFxForced("swim_" + Random.Range(1, 4).ToString());
                            _stepSoundTime = 3.0f / Speed;
                        }
                        else
                        {
                            if (CharacterController.isGrounded)
                                _playerViewController.GameManager.SoundManager.PlayGameFxForced("ground_step_" + Random.Range(0, 3).ToString());

                            _stepSoundTime = 3.0f / Speed;
                        }
                    }
                }
                else
                    _stepSoundTime -= Time.deltaTime;
            }
        }

        /// <summary>
        /// The first call only fetches the skybox camera, and alignment starts on the next call.
        /// </summary>
        private void RotateSkyCamera()
        {
            if (_skyCamera != null)
            {
                _skyCamera.transform.rotation = CameraPivot.transform.rotation;
            }
            else
            {
                _skyCamera = _playerViewController.GameManager.LevelManager.WorldController.SkyTimeChangeController.SkyboxCamera;
            }
        }

        /// <summary>
        /// Returns the absolute x and z input, each capped at 1, packed as (x, y).
        /// </summary>
        private Vector2 GetMultipliers(Vector3 fingerInputOriginal)
        {
            var vectorPowers = new Vector2(Mathf.Abs(fingerInputOriginal.x), Mathf.Abs(fingerInputOriginal.z));

            if (vectorPowers.x > 1.0f)
                vectorPowers.x = 1.0f;

            if (vectorPowers.y > 1.0f)
                vectorPowers.y = 1.0f;

            return vectorPowers;
        }

        public void ResetPrevPosition()
        {
            _playerPosChange = Vector3.zero;
            _playerPosPrev = _playerViewController.CachedTransform.position;
        }

        /// <summary>
        /// Sets the velocity at once with no ground check; the owner decides when jumping is
        /// allowed.
        /// </summary>
        public void OnPlayerJump(float jumpSpeed)
        {
            Jump = true;
            _jumpVelocity = jumpSpeed;
        }

        /// <summary>
        /// The stick's y drives forward motion along z.
        /// </summary>
        public void OnPlayerMove(Vector2 direction)
        {
            _moveInputVector.x = direction.x;
            _moveInputVector.z = direction.y;
        }

        public void SetRunMode(bool runModeState)
        {
            RunMode = runModeState;
        }

        /// <summary>
        /// Stored until the next SetCurrentRotation consumes it, so each delta is applied once.
        /// </summary>
        public void OnRotation(Vector2 value)
        {
            _rotationValue.x = value.x;
            _rotationValue.z = value.y;
        }
        private Vector3 _rotationValue;
    }
}
