/*
 * Marks a point in a navigation graph. Init removes its mesh renderer, snaps it onto the active
 * terrain and starts empty neighbour and path collections. RefreshLinks drops neighbours that are
 * gone or have no path.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.ZoneSystem
{
	public class NavigationZoneWaypoint : MonoBehaviour
	{
		public Transform CachedTransform;
		public List<NavigationZoneWaypoint> ConnectedWaypoints;
		public Dictionary<NavigationZoneWaypoint, WaypointPath> Paths;

		public void Init()
		{
			var mr = GetComponent<MeshRenderer>();
			if (mr != null)
				Destroy(mr);

			CachedTransform = transform;
			GroundAlign();
			ConnectedWaypoints = new List<NavigationZoneWaypoint>();
			Paths = new Dictionary<NavigationZoneWaypoint, WaypointPath>();
		}

		public void RefreshLinks()
		{
			// Collected first and removed afterwards, since a list cannot be changed while it is
			// being enumerated.
			List<NavigationZoneWaypoint> missingWaypoints = new List<NavigationZoneWaypoint>();
			foreach (var waypoint in ConnectedWaypoints)
			{
				if(waypoint == null || !Paths.ContainsKey(waypoint))
					missingWaypoints.Add(waypoint);
			}

			foreach (var waypoint in missingWaypoints)
			{
				if(ConnectedWaypoints.Contains(waypoint)) 
					ConnectedWaypoints.Remove(waypoint);

				if(Paths.ContainsKey(waypoint))
					Paths.Remove(waypoint);
			}
		}
		
		void GroundAlign()
		{
			var pos = CachedTransform.position;
			// Needs an active terrain; only the height changes.
			pos.y = Terrain.activeTerrain.SampleHeight(pos);
			CachedTransform.position = pos;
		}
	}
}
