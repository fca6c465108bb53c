/*
 * Bed that opens a sleep dialog when used and loses strength when hit until it removes itself from
 * ground placements. It can be carried on the player's carry point and put back. Init must come
 * first, because Use and removal rely on the game manager it stores.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Models.Interactive
{
  public class BedInteractive : MonoBehaviour, IBaseInteractive, IHitable, IMoveable, IInitializable
  {
    public float StrengthPoints = 250;

    private GameManager _gameManager;
    private Transform _oldParentTransform;
    private bool _isUsing;
    private float _maxHp;
    private bool _isInitialized;

    public GameObject MainGameObject { get; set; }
    public int GlobalId { get; set; }
    public bool OneTimeUse { get; set; }

    public void Init(GameManager gameManager)
    {
      _gameManager = gameManager;
      MainGameObject = gameObject;
      // The starting strength is kept so that GetMaxHp still reports it after damage.
      _maxHp = StrengthPoints;
      _isInitialized = true;
    }

    public bool Use(PlayerViewController pvc = null)
    {
      _gameManager.DisplayManager.ShowDialogView("SleepInBedDialog", null);
      return true;
    }

    public bool IsUsing()
    {
      return _isUsing;
    }

    public void Hit(ItemBase item, float damageCoeff)
    {
      // damageCoeff is not applied: 250 strength hit twice by a 100-point item leaves 50, and a
      // third hit triggers removal.
      StrengthPoints -= item.DamagePoints;

      if (StrengthPoints <= 0)
        SelfDestroy();
    }

    public MaterialType GetMaterialType()
    {
      return MaterialType.Wood;
    }

    public float GetHp()
    {
      return StrengthPoints;
    }

    public bool NeedShowDamage()
    {
      return true;
    }

    public void SetMaxHp(float newHp)
    {
      // This changes the current strength only; the value GetMaxHp returns stays as Init recorded
      // it.
      StrengthPoints = newHp;
    }

    public float GetMaxHp()
    {
      return _maxHp;
    }

    public bool Grab(PlayerViewController player)
    {
      _isUsing = true;
      _oldParentTransform = transform.parent;
      // Zeroed local position and rotation snap the bed to the carry point, and kinematic mode
      // stops physics from moving it while it is carried.
      transform.parent = player.WorldInteractionController.CarryObjectPoint.transform;
      transform.localPosition = Vector3.zero;
      transform.localRotation = Quaternion.identity;
      GetComponent<Rigidbody>().isKinematic = true;

      return true;
    }

    public bool Place()
    {
      _isUsing = false;
      transform.parent = _oldParentTransform;
      GetComponent<Rigidbody>().isKinematic = false;

      return true;
    }

    private void SelfDestroy()
    {
      _gameManager.LevelManager.WorldObjectsCreator.RemoveGroundPlacementObject(this);
    }
  }
}
