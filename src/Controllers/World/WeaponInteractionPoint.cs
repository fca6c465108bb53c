/*
 * Plays one of two assigned particle systems, chosen by a surface-type string passed to Emit. Any
 * other string plays nothing.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
  public class WeaponInteractionPoint : MonoBehaviour
  {
    public ParticleSystem BloodFxParticleGen;
    public ParticleSystem SawdustFxParticleGen;
    public void Emit(string emitType)
    {
      if (emitType == "blood")
        BloodFxParticleGen.Play();
      else if (emitType == "sawdust")
        SawdustFxParticleGen.Play();
    }
  }
}
