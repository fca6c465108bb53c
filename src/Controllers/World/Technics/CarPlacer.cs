/*
 * An empty component whose only member is a constructor with no body.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Technics
{
    public class CarPlacer : MonoBehaviour
    {
        public CarPlacer()
        {
        }
    }
}
