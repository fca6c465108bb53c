// Stand-in for NGUI's UIWidget (base of labels, sprites and textures): holds its values, draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public int width = 100;
    public int height = 100;

    public float alpha { get { return color.a; } set { color.a = value; } }

    public Vector2 localSize { get { return new Vector2(width, height); } }

    /// <summary>Where the pivot sits in the rect: (0, 1) for TopLeft, (0.5, 0.5) for Center, (1, 0) for BottomRight.</summary>
    public static Vector2 GetPivotOffset(Pivot pivot)
    {
        return new Vector2((int)pivot % 3 * 0.5f, 1f - (int)pivot / 3 * 0.5f);
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    /// <summary>Sizes the widget to w x h and moves it so its rect starts at (x, y) in the parent's space.</summary>
    public void SetRect(float x, float y, float w, float h)
    {
        Vector2 po = GetPivotOffset(pivot);
        SetDimensions(Mathf.RoundToInt(w), Mathf.RoundToInt(h));
        transform.localPosition = new Vector3(x + po.x * w, y + po.y * h, transform.localPosition.z);
    }

    /// <summary>No sprite or font data here, so the size stays as it is.</summary>
    public void MakePixelPerfect() { }
}
