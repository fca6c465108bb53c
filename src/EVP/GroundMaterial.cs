/*
 * Serializable per-surface settings that pair a physics material with grip and drag values,
 * tire-mark and particle renderers, and a hard or soft surface kind.
 */
using System;
using UnityEngine;

namespace EVP
{
  [Serializable]
  public class GroundMaterial
  {
    public PhysicMaterial physicMaterial;
    public float grip = 1f;
    public float drag = 0.1f;
    public TireMarksRenderer marksRenderer;
    public TireParticleEmitter particleEmitter;
    public GroundMaterial.SurfaceType surfaceType;

    public enum SurfaceType
    {
      Hard,
      Soft,
    }
  }
}
