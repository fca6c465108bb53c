/*
 * Holds the position and item name for one placed item; IsCollected starts false.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Spawn
{
    public class WorldItemSpawnPlacer
    {
        public Vector3 Position;
        public string ItemName;
        public bool IsCollected = false;
    }
}
