/*
 * Property attribute that carries a single minimum float value for a field.
 */
using UnityEngine;

public class TOD_MinAttribute : PropertyAttribute
{
  public float min;

  public TOD_MinAttribute(float min)
  {
    this.min = min;
  }
}
