// Stand-in for AQUAS's render-queue script on the water mesh (as the game names it, RenderQueueWaterEditor): keeps the queue index.
using UnityEngine;

public class RenderQueueWaterEditor : MonoBehaviour
{
    public int renderQueueIndex = -1;
}
