/*
 * Station that holds a one-slot blood inventory; using it opens the player panel bound to that
 * inventory. Each start request from the panel spends one "plasma" to lower the player's
 * infection. The station takes damage until it removes itself, can be carried and placed, and
 * hands its inventory out and back through the list methods.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.Items;
using System.Collections.Generic;
using Assets.Scripts.UI.GameUi.GameInventory;
using UnityEngine;

namespace Assets.Scripts.Models.Interactive
{
  public class BloodClearingStationInteractive : MonoBehaviour, IInitializable, IBaseInteractive, IHitable, IInventoryThing, IMoveable
  {
    public Inventory BloodInventory;
    public float StrengthPoints;
    private BloodClearingStationPanel _panel;
    private float _maxHp;
    private Transform _oldParentTransform;
    private GameManager _gameManager;
    private bool _isInitialized;

    /// <summary>
    /// Delta passed to the infection stat on each successful clearing.
    /// </summary>
    private static int ClearInfectionEffect = -10;

    public GameObject MainGameObject { get; set; }
    public int GlobalId { get; set; }

    public void Init(GameManager gameManager)
    {
      _gameManager = gameManager;
      MainGameObject = gameObject;

      BloodInventory = new Inventory();
      // One slot only; SetInventoryList can later replace this inventory outright.
      BloodInventory.Init(1);

      _maxHp = StrengthPoints;
      _isInitialized = true;
    }

    public bool Use(PlayerViewController pvc = null)
    {
      // The panel goes to the level's current player; the pvc argument is not read.
      PlayerViewController player = _gameManager.LevelManager.Player;
      _panel = player.PlayerUiController.GameScreenView.PlayerPanel.ShowWithParams(
        new Dictionary<string, object> { { "blood_clearing_station_panel", BloodInventory } }
        ) as BloodClearingStationPanel;
      // This subscription links the panel's start request to OnStartBloodClearing. The panel is
      // kept so that a successful clearing can refresh it.
      _panel.StartAction += OnStartBloodClearing;

      return true;
    }

    public void Hit(ItemBase item, float damageCoeff)
    {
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
      StrengthPoints = newHp;
    }

    public float GetMaxHp()
    {
      return _maxHp;
    }

    public List<Inventory> GetInventoryList()
    {
      var inventoryList = new List<Inventory>();
      inventoryList.Add(BloodInventory);

      return inventoryList;
    }

    public void SetInventoryList(List<Inventory> inventoryList)
    {
      // A null or empty list keeps the current inventory, and any entries after the first are
      // ignored.
      if (inventoryList != null && inventoryList.Count > 0)
        BloodInventory = inventoryList[0];
    }

    public bool Grab(PlayerViewController player)
    {
      _oldParentTransform = transform.parent;
      transform.parent = player.WorldInteractionController.CarryObjectPoint.transform;
      transform.localPosition = Vector3.zero;
      transform.localRotation = Quaternion.identity;
      GetComponent<Rigidbody>().isKinematic = true;

      return true;
    }

    public bool Place()
    {
      transform.parent = _oldParentTransform;
      GetComponent<Rigidbody>().isKinematic = false;

      return true;
    }

    private void SelfDestroy()
    {
      _gameManager.LevelManager.WorldObjectsCreator.RemoveGroundPlacementObject(this);
    }

    private void OnStartBloodClearing()
    {
      // The stat and the panel change only when a plasma unit was actually removed: with 3 plasma,
      // three starts lower infection by 30 and a fourth does nothing.
      bool result = BloodInventory.RemoveAmountResourceByName("plasma", 1);
      if (result)
      {
        _gameManager.LevelManager.Player.PlayerStatsController.Infection.UpdateStat(ClearInfectionEffect);
        _panel.Refresh();
      }
    }
  }
}
