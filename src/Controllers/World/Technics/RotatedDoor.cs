/*
 * Toggles a door open or closed on each Use by playing the "Door_Open" or "Door_Close" clip. It
 * tracks the state in its own flag, which starts as closed.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.Interactive.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Technics
{
  public class RotatedDoor : MonoBehaviour, IBaseInteractive
  {
    private Animation _animation;
    private bool _isOpened;

    public GameObject MainGameObject { get; set; }
    public int GlobalId { get; set; }
    public bool OneTimeUse { get; set; }

    private void Awake()
    {
      MainGameObject = gameObject;
      OneTimeUse = true;
    }

    public bool Use(PlayerViewController pvc = null)
    {
      // The Animation component is fetched on first use and cached for later calls. Without one on
      // this object, the Play calls below cannot run.
      if (_animation == null)
        _animation = GetComponent<Animation>();

      if (!_isOpened)
      {
        _animation.Play("Door_Open");
        _isOpened = true;
      }
      else
      {
        _animation.Play("Door_Close");
        _isOpened = false;
      }
      return true;
    }

    public bool IsUsing()
    {
      return false;
    }
  }
}
