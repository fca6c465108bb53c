// Stand-in for NGUI's UIRoot: the top of a UI, with the height the UI is laid out for.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    public int manualHeight = 720;

    public int activeHeight { get { return manualHeight; } }

    /// <summary>UI units per screen pixel.</summary>
    public float pixelSizeAdjustment { get { return Screen.height > 0 ? (float)activeHeight / Screen.height : 1f; } }

    void OnEnable() { list.RemoveAll(r => r == null); list.Add(this); }

    void OnDisable() { list.Remove(this); }
}
