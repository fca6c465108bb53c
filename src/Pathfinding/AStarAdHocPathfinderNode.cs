/*
 * Holds one search node's two costs, parent link, position and string key; Weight is their sum,
 * refreshed only by UpdateWeight.
 */
using UnityEngine;

namespace Assets.Scripts.Pathfinding
{
    public class AStarAdHocPathfinderNode
    {
        public float OriginCost;
        public float DestinCost;
        public float Weight;
        public AStarAdHocPathfinderNode Parent;
        public Vector3 NodePosition;
        public string HashCode;

        public void UpdateWeight()
        {
            Weight = OriginCost + DestinCost;
        }
    }
}
