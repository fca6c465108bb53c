// Stand-in for NGUI's SpringPanel: eases a panel to a local position over the frames, then calls onFinished.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target;
    public float strength = 10f;
    public OnFinished onFinished;

    void Update()
    {
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, 1f - (float)System.Math.Exp(-strength * Time.deltaTime));
        bool arrived = (after - target).sqrMagnitude < 0.0001f;
        if (arrived) after = target;
        transform.localPosition = after;

        // The clip area stays where it was on screen while the content moves.
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset -= new Vector2(after.x - before.x, after.y - before.y);

        if (arrived)
        {
            enabled = false;
            if (onFinished != null) onFinished();
        }
    }

    /// <summary>Starts (or retargets) the spring on go; the returned spring has no onFinished yet.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel spring = go.GetComponent<SpringPanel>();
        if (spring == null) spring = go.AddComponent<SpringPanel>();
        spring.target = pos;
        spring.strength = strength;
        spring.onFinished = null;
        spring.enabled = true;
        return spring;
    }
}
