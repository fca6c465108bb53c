/*
 * Per-wheel record of the last bump time and the last downforce, both zero at the start.
 */
using UnityEngine;

namespace EVP
{
  public class WheelAudioData
  {
    public float lastWheelBumpTime = 0f;
    public float lastDownforce = 0f;
  }
}
