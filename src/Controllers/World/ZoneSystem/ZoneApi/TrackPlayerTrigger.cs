/*
 * Forwards trigger enter and exit events to TriggerAction as true or false. It does so only for
 * colliders whose object carries a PlayerMovementController, and only when a handler is attached.
 */
using System;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.ZoneSystem.ZoneApi
{
  public class TrackPlayerTrigger : MonoBehaviour
  {
    public Action<bool> TriggerAction;

    void OnTriggerEnter(Collider other)
    {
      if(isPlayer(other))
        TriggerAction?.Invoke(true);
    }

    void OnTriggerExit(Collider other)
    {
      if (isPlayer(other))
        TriggerAction?.Invoke(false);
    }

    private bool isPlayer(Collider other)
    {
      return other.GetComponent<PlayerMovementController>() != null;
    }
  }
}
