// Stand-in for Edy's Vehicle Physics' TireParticleEmitter (EVP): emits nothing.
using UnityEngine;

namespace EVP
{
    public class TireParticleEmitter : MonoBehaviour
    {
    }
}
