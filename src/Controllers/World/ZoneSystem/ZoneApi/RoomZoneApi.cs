/*
 * Room navigation zone whose random points come from hand-placed waypoint transforms, and these
 * serve as its navmesh points too. Its state follows player distance first, then a trigger that
 * reports whether the player is inside the room.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Assets.Scripts.Controllers.World.ZoneSystem.ZoneApi
{
  public class RoomZoneApi : NavigationZoneApi
  {
    public Transform[] RoomWayPoints;
    public TrackPlayerTrigger TrackPlayerTrigger;
    private bool _isPlayerTrack;

    public override Vector3 GetRandomPointVector3()
    {
      return RoomWayPoints[Random.Range(0, RoomWayPoints.Length)].position;
    }

    public override Vector3 GetRandomPointOnNavMeshVector3()
    {
      return GetRandomPointVector3();
    }

    protected override void CheckState()
    {
      // Distance is checked first, so a far player disables the zone even while the trigger still
      // reports tracking.
      if (SqrDistanceToPlayer > 250000f)//500
        State = NavZoneApiState.Disabled;
      else if(_isPlayerTrack)
        State = NavZoneApiState.TrackPlayer;
      else
        State = NavZoneApiState.Enabled;
    }

    protected override void OnInitialize()
    {
      TrackPlayerTrigger.TriggerAction += OnTrigger;
    }

    private void OnTrigger(bool isEnter)
    {
      _isPlayerTrack = isEnter;
      CheckState();
    }
  }
}
