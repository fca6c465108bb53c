/*
 * Handles the player's contact with the world: using and picking up objects, grabbing movable
 * ones, entering and leaving cars, water, auto-aim targets and no-build zones. ManualUpdate drives
 * the timed parts every frame. It prunes the auto-aim and nearby-item targets, checks
 * no-construction zones every 3 s, refreshes the crosshair label every 1 s, and turns the
 * use-button hold into a tap or a long tap. The hold state arrives through ChangeUseButtonState: a
 * release under 1 s calls UseButtonClicked, and a hold past 1 s calls OnLongTap. World queries
 * cast from the screen centre of Camera.main, up to 5 units, with the player's CharacterController
 * switched off.
 */
using System.Collections.Generic;
using static Assets.Scripts.Controllers.Characters.Behaviours.BasicLifeFormBehavior;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.Technics;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers {

    public class PlayerWorldInteractionController    {
        
        /// <summary>
        /// The item offered on the pick-up button. It is set in UpdateNearWorldItem and cleared
        /// when it is too far away, its holder is gone, or it is picked up.
        /// </summary>
        public WorldItem NearWorldItem;
        /// <summary>
        /// The auto-aim target; UpdateNearAnimal sets it only while AutoAimMode is on.
        /// </summary>
        public BasicLifeForm NearAnimal;
        /// <summary>
        /// Set in the constructor to the last child PlayerPartMarker marked Torso, and stays null
        /// if there is none.
        /// </summary>
        public GameObject CarryObjectPoint;
        
        /// <summary>
        /// Non-null only during the Use call in TryUseObject, so code run by Use can see which
        /// object is being used.
        /// </summary>
        public IBaseInteractive CurrentUsableObject { get; set; }
        /// <summary>
        /// Starts false and stays false until the first zone check, about 1 s after construction.
        /// </summary>
        public bool CanBuild { get; private set; }
        public bool AutoAimMode { get; set; }
        /// <summary>
        /// Must be set before EnterCar. ExitCar reads its ExitPoint and then clears it.
        /// </summary>
        public OihCarController CarController { get; set; }

        /// <summary>
        /// The pressed flag mirrors the UI button. The press time accumulates while the button is
        /// held and is reset after release. The 1 s threshold separates a tap from a long tap.
        /// </summary>
        private bool _useButtonPressed;
        private float _useButtonPressTime;
        private const float UseButtonPressThreshold = 1.0f;

        /// <summary>
        /// Counts down to the next crosshair-label cast; starting at 1 delays the first cast by
        /// about a second.
        /// </summary>
        private float _raycastTimer = 1f;
        private const float USE_OBJECT_DISTANCE = 5f;
        /// <summary>
        /// Counts down to the next no-construction check; after the first check it is reset to 3 s.
        /// </summary>
        private float _constructionZoneCheckTimer = 1f;
        /// <summary>
        /// Filled once in the constructor from the zones that exist at that moment; zones without a
        /// Collider are skipped.
        /// </summary>
        private List<Collider> _noConstructionZoneColliders = new List<Collider>();

        private GameManager _gameManager;
        private PlayerViewController _player;
        /// <summary>
        /// The object grabbed by a long tap. It is set only when Grab succeeds and cleared by
        /// PlaceMoveblaObject.
        /// </summary>
        private IMoveable _currentMoveableObj;

        public PlayerWorldInteractionController(GameManager gameManager)    {
            _gameManager = gameManager;
            _player = gameManager.LevelManager.Player;
            NoConstructionZoneController[] noConstructionZoneControllers = GameObject.FindObjectsOfType<NoConstructionZoneController>();
            foreach (NoConstructionZoneController zoneController in noConstructionZoneControllers) {
                Collider coll = zoneController.GetComponent<Collider>();
                if (coll != null) 
                    _noConstructionZoneColliders.Add(coll);
            }
            
            PlayerPartMarker[] partMarkerObjects = _player.gameObject.GetComponentsInChildren<PlayerPartMarker>();
            foreach (PlayerPartMarker partMarkerObject in partMarkerObjects) {
                if (partMarkerObject.PlayerPart == PlayerPart.Torso)
                    CarryObjectPoint = partMarkerObject.gameObject;
            }
        }
        
        /// <summary>
        /// Switches the player's CharacterController off for the cast so the ray cannot hit the
        /// player's own capsule. It then restores the previous state rather than forcing it on, so
        /// inside a car, where it is disabled, it stays disabled.
        /// </summary>
        public bool RaycastIgnorePlayer(Ray ray, out RaycastHit hitInfo, float dist) {
            var enableState = _player.PlayerMovementController.CharacterController.enabled;
            _player.PlayerMovementController.CharacterController.enabled = false;
            bool hitOccurs = Physics.Raycast(ray, out hitInfo, dist);
            _player.PlayerMovementController.CharacterController.enabled = enableState;
            return hitOccurs;
        }

        /// <summary>
        /// Removes up to maxIterations colliders that lack T: each such hit is disabled so the next
        /// cast passes through it. Every collider disabled here is re-enabled before any return. A
        /// terrain hit or a miss ends the search with default. Example with 4: a bush without T and
        /// then a T gives the bush back its collider and returns the T; four hits without T in a
        /// row re-enable all four and return default.
        /// </summary>
        public T RaycastWhileNotFound<T>(Ray ray, float dist, int maxIterations = 4) {
            int iteration = maxIterations;
            var hitList = new List<Collider>();
            while (iteration > 0) {
                var rayCasted = RaycastIgnorePlayer(ray, out var raycastHit, dist);
                if (rayCasted) {
                    if (raycastHit.collider is TerrainCollider) {
                        foreach (var hitCollider in hitList)
                            hitCollider.enabled = true;
                        return default(T);
                    } 
                    var component = raycastHit.collider.gameObject.GetComponent<T>();
                    if (component != null) { //если нашли то включаем обратно
                        foreach (var hitCollider in hitList)
                            hitCollider.enabled = true;
                        return component;
                    }
                    hitList.Add(raycastHit.collider);
                    raycastHit.collider.enabled = false; //отключаем чтобы не находил еще раз
                } else {
                    foreach (var hitCollider in hitList)
                        hitCollider.enabled = true;
                    return default(T);
                }
                iteration--;
            }
            foreach (var hitCollider in hitList) //включаем обратно
                hitCollider.enabled = true;
            return default(T);
        }

        /// <summary>
        /// A tap first drops a grabbed item, and casts only if nothing was dropped. On the same hit
        /// object, an interactive component takes priority over a world item.
        /// </summary>
        public void UseButtonClicked() {
            bool objPlaced = PlaceGrabItem();
            if (!objPlaced){
                Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
                bool rayCasted = RaycastIgnorePlayer(ray, out var raycastHit, USE_OBJECT_DISTANCE);
                if (rayCasted && raycastHit.collider != null) {
                    GameObject hitObj = raycastHit.collider.gameObject;
                    if (TryUseObject(hitObj))
                        return;
                    if (TryGetObject(hitObj))
                        return;
                }
            }
        }

        /// <summary>
        /// Takes a new item only when none is held and the squared distance is under 20 (about 4.5
        /// units). While one is held, it is dropped here only if its ItemHolder is gone.
        /// UpdateGetItem releases it past a squared distance of 30 (about 5.5 units), so an item
        /// stays offered slightly beyond the range at which it was picked up.
        /// </summary>
        public void UpdateNearWorldItem(float sqrDistance, WorldItem wItem)    {
            if (NearWorldItem == null) {
                if (sqrDistance < 20f) {
                    NearWorldItem = wItem;
                    UpdateGetItemButton();
                }
            } else {
                if (NearWorldItem.ItemHolder == null) { //сбрасываем если физического объекта уже нет
                    NearWorldItem = null;
                }
            }
        }

        /// <summary>
        /// Returns true when a grabbed object was placed and forgotten, and false when nothing was
        /// held.
        /// </summary>
        public bool PlaceMoveblaObject() {
            if (_currentMoveableObj != null) {
                _currentMoveableObj.Place();
                _currentMoveableObj = null;
                return true;
            }

            return false;
        }

        private bool PlaceGrabItem() {
            return _player.PlayerEquipmentController.StopGrabItem();
        }

        /// <summary>
        /// Runs every frame from ManualUpdate and refreshes the button even when nothing changed.
        /// </summary>
        public void UpdateGetItem() {
            if (NearWorldItem != null) {
                if (NearWorldItem.SqrDistToPlayer > 30f)
                    NearWorldItem = null;
            }
            UpdateGetItemButton();
        }

        /// <summary>
        /// Looks first for IBaseInteractive on the hit object itself, then for a
        /// BaseInteractiveReference that supplies one, and returns null when neither is present.
        /// </summary>
        private IBaseInteractive GetInteractiveObject(GameObject mainGameObject) {
            var obj = mainGameObject.GetComponent<IBaseInteractive>();
            if (obj == null) {
                var objRef = mainGameObject.GetComponent<BaseInteractiveReference>();
                if (objRef != null)
                    obj = objRef.GetInteractive();

            }
            return obj;
        }
        
        /// <summary>
        /// Returns true whenever an interactive object is found, even if Use fails, so
        /// UseButtonClicked does not go on to try picking it up. A failure only shows a log
        /// message.
        /// </summary>
        private bool TryUseObject(GameObject obj) {
            IBaseInteractive interactiveObj = GetInteractiveObject(obj);
            if (interactiveObj != null) {
                CurrentUsableObject = interactiveObj;
                var success = interactiveObj.Use(_player);
                CurrentUsableObject = null;
                if (!success)
                    _player.PlayerUiController.ShowLogText(Localization.Get("ui-dont_have_skills_to_use"));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true for any WorldItem, even when the inventory refuses it; nothing is removed
        /// in that case. After a pickup, the item is taken out of the spawn pool if it came from
        /// one, otherwise it is removed through WorldObjectsCreator.
        /// </summary>
        private bool TryGetObject(GameObject obj) {
            var wItem = obj.GetComponent<WorldItem>();
            if (wItem != null) {
                ItemHolder wItemHolder = wItem.ItemHolder;
                bool itemAdded = _player.InventoryController.PlayerInventory.AddItem(wItemHolder);
                if (itemAdded) {
                    string localizedItemName = Localization.Get(wItemHolder.Item.LocalizedName);
                    string textWithParams = string.Format(Localization.Get("item_added_to_inventory"), wItemHolder.Amount + " " + localizedItemName);
                    _player.PlayerUiController.ShowLogText(textWithParams);
                    if (NearWorldItem == wItem)
                        NearWorldItem = null;
                    
                    bool itemRemovedFromPlacer = _gameManager.LevelManager.SpawnPoolController.RemoveWorldItemFromPlacer(wItem);
                    if (!itemRemovedFromPlacer)
                        _gameManager.LevelManager.WorldObjectsCreator.RemoveWorldItem(wItem);
                }
                return true;
            }
            return false;
        }

        public void CheckRaycastTimer(float deltaTime) {
            // While Camera.main is null the timer keeps falling, so the first cast after a camera
            // appears runs immediately.
            if (_raycastTimer < 0f && Camera.main != null) {
                Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
                bool rayCasted = RaycastIgnorePlayer(ray, out var raycastHit, USE_OBJECT_DISTANCE);
                if (rayCasted) {
                    if (raycastHit.collider != null) {
                        // The label is cleared first, and the ResourceProducer, WorldItem and
                        // InventoryBox checks each overwrite it in turn, so when one object has
                        // several, the last one wins. A world item with no localized name shows
                        // its ItemType instead.
                        _player.PlayerUiController.SetCenterInfoText(string.Empty);

                        ResourceProducer rProducer = raycastHit.collider.gameObject.GetComponent<ResourceProducer>();
                        if (rProducer != null)
                            _player.PlayerUiController.SetCenterInfoText(rProducer.ProducerType.ToString());

                        WorldItem wItem = raycastHit.collider.gameObject.GetComponent<WorldItem>();
                        if (wItem != null)
                            _player.PlayerUiController.SetCenterInfoText(string.IsNullOrEmpty(wItem.ItemHolder.Item.LocalizedName) ? wItem.ItemType : Localization.Get(wItem.ItemHolder.Item.LocalizedName));

                        InventoryBox invBox = raycastHit.collider.gameObject.GetComponent<InventoryBox>();
                        if (invBox != null)
                            _player.PlayerUiController.SetCenterInfoText(invBox.Name);
                    } else {
                        _player.PlayerUiController.SetCenterInfoText(string.Empty);
                    }
                } else {
                    _player.PlayerUiController.SetCenterInfoText(string.Empty);
                }
                _raycastTimer = 1f;
            } else {
                _raycastTimer -= deltaTime;
            }
        }

        /// <summary>
        /// Every 3 s, tests the player's position against each zone collider's axis-aligned bounds,
        /// not its exact shape. The first zone containing the player sets CanBuild false and shows
        /// the marker; only when no zone matches are building and the hidden marker restored.
        /// </summary>
        public void UpdateNoConstructionZone(float timeDelta) {
            _constructionZoneCheckTimer -= timeDelta;
            if (_constructionZoneCheckTimer <= 0) {
                _constructionZoneCheckTimer = 3f;
                foreach (Collider noConstructionZone in _noConstructionZoneColliders) {
                    if (noConstructionZone.bounds.Contains(_player.CachedTransform.position)) {
                        CanBuild = false;
                        _player.PlayerUiController.EnableNoConstructionMarker(true);
                        return;
                    }
                }

                CanBuild = true;
                _player.PlayerUiController.EnableNoConstructionMarker(false);
            }
        }

        /// <summary>
        /// Sends null when there is no nearby item or its holder is gone, and the item otherwise.
        /// </summary>
        private void UpdateGetItemButton() {
            if (_player != null && _player.PlayerUiController != null) {
                _player.PlayerUiController.UpdateGetItemButton(NearWorldItem == null || NearWorldItem.ItemHolder == null 
                    ? null 
                    : NearWorldItem.ItemHolder.Item);
            }
        }

        /// <summary>
        /// Needs CarController already set. It parents the player to the seat and zeroes the local
        /// pose, and it disables the CharacterController so the seat's transform carries the
        /// player. It also switches the hands to car mode.
        /// </summary>
        public void EnterCar() {
            _player.transform.parent = _player.WorldInteractionController.CarController.PlayerPlaceInCar.transform;
            _player.transform.localPosition = Vector3.zero;
            _player.transform.localRotation = Quaternion.identity;
            _player.PlayerMovementController.CameraPivot.localRotation = Quaternion.identity;
            _player.PlayerMovementController.CharacterController.enabled = false;
            _player.PlayerEquipmentController.SetCarHands();
        }

        /// <summary>
        /// The exit point is read before CarController is cleared; clearing it first would leave
        /// nothing to read. The CharacterController is re-enabled and the previously held item
        /// comes back.
        /// </summary>
        public void ExitCar() {
            _player.transform.parent = null;
            _player.transform.position = _player.WorldInteractionController.CarController.ExitPoint.transform.position;
            _player.transform.localRotation = Quaternion.identity;
            _player.PlayerMovementController.CameraPivot.localRotation = Quaternion.identity;
            _player.PlayerMovementController.CharacterController.enabled = true;
            _player.WorldInteractionController.CarController = null;
            _player.PlayerEquipmentController.BackToPreviousItem();
        }

        /// <summary>
        /// The sound is started or stopped only when the state changes, so repeated calls with the
        /// same value don't restart the loop. Each call with true still forces a car exit and
        /// UnderwaterOn.
        /// </summary>
        public void SetUnderwaterMode(bool underWater) {
            if (underWater != _player.PlayerStatsController.IsUnderWater) {
                if (underWater)
                    _gameManager.SoundManager.PlayGameFx("underwater_sounds", 0.1f, 1f, true);
                else
                    _gameManager.SoundManager.StopGameFx("underwater_sounds");
            }
            _player.PlayerStatsController.IsUnderWater = underWater;
            if (underWater) {
                if (_player.WorldInteractionController.CarController != null) {
                    ExitCar();
                }
                _player.PlayerEquipmentController.UnderwaterOn();
            }
            
        }

        /// <summary>
        /// Does the same as TryGetObject, but for NearWorldItem. It clears the item only on
        /// success, so when the inventory is full the item stays offered.
        /// </summary>
        public void GetItemFromGroundButtonClicked() {
            if (NearWorldItem != null) {
                ItemHolder wItemHolder = NearWorldItem.ItemHolder;
                bool itemAdded = _player.InventoryController.PlayerInventory.AddItem(wItemHolder);
                if (itemAdded) {
                    _player.PlayerUiController.ShowItemAddedText(wItemHolder);
                    bool itemRemovedFromPlacer = _gameManager.LevelManager.SpawnPoolController.RemoveWorldItemFromPlacer(NearWorldItem);
                    if (!itemRemovedFromPlacer)
                        _gameManager.LevelManager.WorldObjectsCreator.RemoveWorldItem(NearWorldItem);
                    NearWorldItem = null;
                }
            }
        }

        /// <summary>
        /// Takes a target within a squared distance of 64 (8 units) only when AutoAimMode is on and
        /// no target is held. UpdateAutoAim releases it past 100 (10 units) or once it is dead.
        /// </summary>
        public void UpdateNearAnimal(float sqrDistance, BasicLifeForm animal) {
            if (AutoAimMode && NearAnimal == null && sqrDistance < 64) {
                NearAnimal = animal;
            }
        }

        public void UpdateAutoAim() {
            if (AutoAimMode) {
                if (NearAnimal != null) {
                    if (NearAnimal.SqrDistanceToPlayer > 100f || NearAnimal.Behaviour.CurrentState is BaseDeadState)
                        NearAnimal = null;
                }
            }
        }

        /// <summary>
        /// The targets are pruned before the label cast and the use-button handling run in this
        /// frame.
        /// </summary>
        public void ManualUpdate(float deltaTime) {
            UpdateAutoAim();
            UpdateGetItem();
            UpdateNoConstructionZone(deltaTime);
            CheckRaycastTimer(deltaTime);
            UpdateUseButton(deltaTime);
        }

        /// <summary>
        /// Example: holding for 0.4 s then releasing shows a 0.4 fill, and the released branch sees
        /// 0.4 &lt; 1, calls UseButtonClicked and resets. A hold past 1 s fires OnLongTap once and
        /// clears the pressed flag itself; on the next frame the released branch sees more than 1
        /// s, skips the tap and resets.
        /// </summary>
        private void UpdateUseButton(float deltaTime) {
            if (_useButtonPressed) {
                _useButtonPressTime += deltaTime;
                _player.PlayerUiController.GameScreenView.ActionButtons.UseButton.FillSprite.fillAmount = _useButtonPressTime / UseButtonPressThreshold;
                if (_useButtonPressTime > UseButtonPressThreshold) {
                    OnLongTap();
                    _player.PlayerUiController.GameScreenView.ActionButtons.UseButton.FillSprite.fillAmount = 0f;
                    _useButtonPressed = false;
                }
            } else {
                if (_useButtonPressTime > 0.0f) {
                    if (_useButtonPressTime < UseButtonPressThreshold) {
                        UseButtonClicked();
                  }
                  _player.PlayerUiController.GameScreenView.ActionButtons.UseButton.FillSprite.fillAmount = 0f;
                  _useButtonPressTime = 0f;
                }
            }
        }

        /// <summary>
        /// With a movable object held, a long tap first tries to drop the equipment grab, and
        /// places the movable only if that returns false. Otherwise it casts: ILongTapInteractive
        /// wins over IMoveable, and a movable is recorded and put in the player's hands only if its
        /// Grab accepts.
        /// </summary>
        private void OnLongTap() {
            if (_currentMoveableObj != null) {
                if (!PlaceGrabItem())
                    PlaceMoveblaObject();
            } else {
                Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
                bool rayCasted = RaycastIgnorePlayer(ray, out var raycastHit, USE_OBJECT_DISTANCE);
                if (rayCasted) {
                    if (raycastHit.collider != null) {
                        _player.PlayerUiController.SetCenterInfoText(string.Empty);

                        ILongTapInteractive longTapInteractive = raycastHit.collider.gameObject.GetComponent<ILongTapInteractive>();
                        if (longTapInteractive != null) {
                            longTapInteractive.ByLongTapUse();
                        } else {
                            GameObject hitObj = raycastHit.collider.gameObject;
                            IMoveable moveableObj = raycastHit.collider.gameObject.GetComponent<IMoveable>();
                            if (moveableObj != null) {
                                bool success = moveableObj.Grab(_player);
                                if (success) {
                                    _currentMoveableObj = moveableObj;
                                    _player.PlayerEquipmentController.GrabItem(hitObj);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only stores the state; the timing and the actions happen in UpdateUseButton on the next
        /// ManualUpdate.
        /// </summary>
        public void ChangeUseButtonState(bool isPressed) {
            _useButtonPressed = isPressed;
        }

    }
}
