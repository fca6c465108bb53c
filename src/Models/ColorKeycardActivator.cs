/*
 * Activator that triggers its linked object only when the using player holds every required item.
 * It tints its own renderer green or red to match the activator state, and reports each missing
 * item to the player as a localized log line.
 */
using System;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.Items;
using UnityEngine;


namespace Assets.Scripts.Models
{
  public class ColorKeycardActivator : BaseActivator, IBaseInteractive
  {
    public string[] RequiredItems;
    private Material _buttonMaterial;

    public override void Init(GameManager gameManager)
    {
      base.Init(gameManager);
      // Reading Renderer.material gives this renderer its own material copy, so tinting affects
      // only this button.
      _buttonMaterial = _cachedTransform.gameObject.GetComponent<Renderer>().material;
    }

    protected override void UpdateActivatorState(bool state)
    {
      base.UpdateActivatorState(state);
      if (_buttonMaterial != null)
        _buttonMaterial.color = _activatorState ? Color.green : Color.red;
    }

    public bool Use(PlayerViewController pvc = null)
    {
      if (pvc != null)
      {
        bool IsActivate = true;
        // Scanning continues after a miss so that every missing item is reported: two missing
        // items yield two messages.
        for (int i = 0; i < RequiredItems.Length; i++)
        {
          if (pvc.InventoryController.PlayerInventory.GetAmountResourceByName(RequiredItems[i]) == 0)
          {
            IsActivate = false;
            ShowRequiredItemError(pvc, RequiredItems[i]);
          }
        }

        if (IsActivate && LinkedObject != null)
          LinkedObject.Activate();
      }

      // True is returned even when activation is refused or no player is given.
      return true;
    }

    public bool IsUsing()
    {
      return false;
    }

    private void ShowRequiredItemError(PlayerViewController pvc, string itemName)
    {
      ItemBase item = FactoryManager.ItemBasePool.GetItem(itemName);
      if (item != null)
      {
        string s = String.Format(Localization.Get("requierd_item"), Localization.Get(item.LocalizedName));
        pvc.PlayerUiController.ShowLogText(s);
      }
    }
  }
}
