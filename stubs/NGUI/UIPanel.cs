// Stand-in for NGUI's UIPanel: the visible (clipped) area of a scroll view.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    /// <summary>Clip area in local space: centre (x, y) and size (z, w). A zero size means the whole screen.</summary>
    public Vector4 baseClipRegion;
    /// <summary>Moves the clip area; SpringPanel shifts it against the panel's moves so the area stays put on screen.</summary>
    public Vector2 clipOffset;

    public Transform cachedTransform { get { return transform; } }
    public GameObject cachedGameObject { get { return gameObject; } }

    public Vector2 GetViewSize()
    {
        if (baseClipRegion.z > 0f && baseClipRegion.w > 0f) return new Vector2(baseClipRegion.z, baseClipRegion.w);
        float adjustment = UIRoot.list.Count > 0 ? UIRoot.list[0].pixelSizeAdjustment : 1f;
        return new Vector2(Screen.width * adjustment, Screen.height * adjustment);
    }

    /// <summary>Corners of the visible area in world space: bottom-left, top-left, top-right, bottom-right.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            Vector2 size = GetViewSize();
            float x0 = baseClipRegion.x + clipOffset.x - size.x * 0.5f, x1 = x0 + size.x;
            float y0 = baseClipRegion.y + clipOffset.y - size.y * 0.5f, y1 = y0 + size.y;
            return new[] { transform.TransformPoint(x0, y0, 0f), transform.TransformPoint(x0, y1, 0f),
                transform.TransformPoint(x1, y1, 0f), transform.TransformPoint(x1, y0, 0f) };
        }
    }
}
