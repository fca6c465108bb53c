// Stand-in for Time of Day's TOD_Sky (the sky component); it holds its time and date in Cycle and draws nothing.
using UnityEngine;

public class TOD_Sky : MonoBehaviour
{
    /// <summary>The sky's clock. The game's TOD_CycleParameters lives in src, which the stand-ins cannot see, so it has its own type.</summary>
    public class CycleValues
    {
        public float Hour = 12f;
        public int Day = 15;
        public int Month = 6;
        public int Year = 2000;
    }

    public CycleValues Cycle = new CycleValues();
}
