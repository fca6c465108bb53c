/*
 * Interactive object whose Use succeeds only while the public Locked flag is false, in which case
 * it runs StartAction before returning true. IsUsing always reports true.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.Interactive.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
  public class UsableObject : MonoBehaviour, IBaseInteractive
  {
    public bool Locked;

    public bool OneTimeUse { get; set; }
    public GameObject MainGameObject { get; set; }
    public int GlobalId { get; set; }

    private void Awake()
    {
      MainGameObject = gameObject;
    }

    public bool Use(PlayerViewController pvc = null)
    {
      if (!Locked)
      {
        StartAction();
        return true;
      }
      return false;
    }

    public bool IsUsing()
    {
      return true;
    }

    private void StartAction()
    {
    }
  }
}
