/*
 * Lets one object point to another that carries the IBaseInteractive component, which is looked up
 * on each GetInteractive call.
 */
using Assets.Scripts.Models.Interactive.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
  public class BaseInteractiveReference : MonoBehaviour
  {
    public GameObject MainBaseInteractive;
    
    public IBaseInteractive GetInteractive()
    {
      return MainBaseInteractive.GetComponent<IBaseInteractive>();
    }
  }
}
