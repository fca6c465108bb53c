// Stand-in for Edy's Vehicle Physics' VehicleAudio (EVP): plays nothing; the simulated engine rpm stays 0.
using UnityEngine;

namespace EVP
{
    public class VehicleAudio : MonoBehaviour
    {
        public float simulatedEngineRpm { get; private set; }
    }
}
