// Stand-in for Time of Day's TOD_RangeAttribute (an inspector range for a field).
using UnityEngine;

public class TOD_RangeAttribute : PropertyAttribute
{
    public float min;
    public float max;

    public TOD_RangeAttribute(float min, float max)
    {
        this.min = min;
        this.max = max;
    }
}
