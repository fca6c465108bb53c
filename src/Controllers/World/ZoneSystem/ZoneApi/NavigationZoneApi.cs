/*
 * Describes a navigation zone by its mesh and tracks how far the player is from the centre of the
 * mesh bounds. Initialize records the player and computes the first distance and state; after that
 * OnUpdate re-measures every 3 seconds and CheckState classifies the zone as Disabled, TrackPlayer
 * or Enabled. GetRandomPointOnNavMeshVector3 supplies the random points that agents and spawn
 * zones use for spawning and waypoints.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.ZoneSystem.ZoneApi
{
    public class NavigationZoneApi : ZoneApi
    {
        #region Fields

        [HideInInspector]
        public float SqrDistanceToPlayer;

        public Vector3 Center;

        /// <summary>
        /// Squared distance below which the zone switches to TrackPlayer.
        /// </summary>
        public float TrackPlayerSqrDistance;

        /// <summary>
        /// Seconds accumulated since the last re-measure; reset to 0 each time it reaches 3.
        /// </summary>
        public float TrackTime;

        public System.Action Initialized;

        private Dictionary<NavigationZoneWaypoint, NavigationZoneWaypoint> _clearLinks;

        private bool _initialized;

        private PlayerViewController _player;

        #endregion

        #region Properties

        public bool EnableDebug { get; set; }

        public NavZoneApiState State { get; set; }

        #endregion

        #region Methods

        public void Initialize(PlayerViewController player)
        {
            _player = player;
            _clearLinks = new Dictionary<NavigationZoneWaypoint, NavigationZoneWaypoint>();
            Center = GetComponent<MeshFilter>().mesh.bounds.center;
            UpdateSqrDistanceToPlayer();
            CheckState();
            _initialized = true;
            // _initialized is set before the OnInitialize hook runs, and OnUpdate does nothing
            // until it is set.
            OnInitialize();
        }

        public override Vector3 GetRandomPointVector3()
        {

            var mf = GetComponent<MeshFilter>();
            if (mf != null)
            {
                var mesh = mf.sharedMesh;
                if (mesh != null)
                {
                    // Triangles are chosen uniformly by index, not by area, so small triangles get
                    // as many points as large ones. Without a MeshFilter or a mesh the result is
                    // Vector3.zero.
                    var t = mesh.triangles.Length / 3;
                    var randomTriangle = UnityEngine.Random.Range(0, t);
                    var triangle = new Triangle
                    {
                        VertexA = mesh.vertices[mesh.triangles[randomTriangle * 3]],
                        VertexB = mesh.vertices[mesh.triangles[randomTriangle * 3 + 1]],
                        VertexC = mesh.vertices[mesh.triangles[randomTriangle * 3 + 2]]
                    };
                    return triangle.GetRandomPointHard();
                }
                return Vector3.zero;
            }
            return Vector3.zero;
        }

        public virtual Vector3 GetRandomPointOnNavMeshVector3()
        {
            var pos = GetRandomPointVector3();
            // Height is replaced by the terrain height plus 0.1, keeping the point just above
            // ground whatever y the mesh gave.
            pos.y = Terrain.activeTerrain.SampleHeight(pos) + 0.1f;
            return pos;
        }

        protected virtual void OnInitialize()
        {
        }

        protected override void OnUpdate()
        {
            if (!_initialized)
                return;
            TrackTime += Time.deltaTime;
            if (TrackTime >= 3d)
            {
                TrackTime = 0;
                UpdateSqrDistanceToPlayer();
                CheckState();
            }
        }

        protected virtual void CheckState()
        {
            // A squared distance of 1,000,000 is 1000 units, and anything beyond that is Disabled.
            // A player 500 units away (250,000) gives TrackPlayer only if TrackPlayerSqrDistance
            // exceeds 250,000, otherwise Enabled.
            if (SqrDistanceToPlayer > 1000000)
                State = NavZoneApiState.Disabled;
            else
            {
                if (SqrDistanceToPlayer < TrackPlayerSqrDistance)
                    State = NavZoneApiState.TrackPlayer;
                else
                    State = NavZoneApiState.Enabled;
            }
        }

        private void UpdateSqrDistanceToPlayer()
        {
            var playerPos = _player.CachedTransform.position;
            SqrDistanceToPlayer = (Center - playerPos).sqrMagnitude;
        }
        #endregion
    }
}
