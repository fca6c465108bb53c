// Stand-in for Edy's Vehicle Physics' VehicleController (EVP): keeps the driver's inputs; no physics, so speed stays 0.
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public float steerInput;
        public float throttleInput;
        public float brakeInput;

        public float speed { get; private set; }
    }
}
