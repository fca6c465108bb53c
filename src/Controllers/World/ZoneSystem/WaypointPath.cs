/*
 * Plain holder for a list of world positions plus a busy flag that starts as free.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.ZoneSystem
{
  public class WaypointPath
  {
    public bool IsBusy { get; set; } = false;

    public List<Vector3> PathNodes { get; set; }
  }
}
