// Stand-in for NGUI's UIScrollView: a panel whose content moves along the allowed axes.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }

    public Movement movement = Movement.Horizontal;

    UIPanel mPanel;
    Vector3 mStartPosition;
    Vector2 mStartClipOffset;

    /// <summary>The panel on this object, added if missing.</summary>
    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = GetComponent<UIPanel>();
            if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
            return mPanel;
        }
    }

    public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
    public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

    void Awake()
    {
        mStartPosition = transform.localPosition;
        mStartClipOffset = panel.clipOffset;
    }

    /// <summary>Scrolls back to where the view started and stops any spring.</summary>
    public void ResetPosition()
    {
        SpringPanel spring = GetComponent<SpringPanel>();
        if (spring != null) spring.enabled = false;
        transform.localPosition = mStartPosition;
        panel.clipOffset = mStartClipOffset;
    }
}
