/*
 * Pairs a world position with a resource producer type for placement.
 */
using Assets.Scripts.Models;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Spawn
{
    public class ResourceProducerWorldPlacer
    {
        public Vector3 Position;
        public ResourceProducerType ProducerType;
    }
}
