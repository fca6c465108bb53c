/*
 * Receives the reload-finished animation event on this object and passes it to the assigned
 * player's equipment controller.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Models
{
  public class AnimationEventResender : MonoBehaviour
  {
    public PlayerViewController Pvc;

    public void OnReloadFinished()
    {
      Pvc.PlayerEquipmentController.ReloadFinished();
    }
  }
}
