// Stand-in for NGUI's UIGrid: lays out its children in cells, line by line.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    /// <summary>Cells in a line before the next line starts; 0 keeps every child in one line.</summary>
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    /// <summary>Set to lay the children out again on the next Update.</summary>
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    /// <summary>
    /// Places the first child at the origin, then one cell right (Horizontal) or down (Vertical) for
    /// each next one, starting a new line after maxPerLine; then shifts them all so the pivot point
    /// of the laid-out block sits at the origin.
    /// </summary>
    public void Reposition()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf) children.Add(child);
        }
        if (sorting == Sorting.Alphabetic) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

        int perLine = maxPerLine > 0 ? maxPerLine : int.MaxValue;
        float maxX = 0f, minY = 0f;
        Vector3[] positions = new Vector3[children.Count];
        for (int i = 0; i < children.Count; i++)
        {
            int along = i % perLine, line = i / perLine;
            float x = arrangement == Arrangement.Horizontal ? along * cellWidth : line * cellWidth;
            float y = arrangement == Arrangement.Horizontal ? -line * cellHeight : -along * cellHeight;
            positions[i] = new Vector3(x, y, children[i].localPosition.z);
            maxX = Mathf.Max(maxX, x);
            minY = Mathf.Min(minY, y);
        }

        Vector2 po = UIWidget.GetPivotOffset(pivot);
        Vector3 shift = new Vector3(Mathf.Lerp(0f, maxX, po.x), Mathf.Lerp(minY, 0f, po.y), 0f);
        for (int i = 0; i < children.Count; i++) children[i].localPosition = positions[i] - shift;
    }
}
