// Stand-in for NGUI's UICenterOnChild, in the game's changed form: it reports by index which child it centres on.
using System;
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;

    /// <summary>Raised with the index of the child that Recenter centres on.</summary>
    public Action<int> CenterOnChildByIndex;

    /// <summary>Index of the active child nearest the centre of the panel above, or -1 when there is none.</summary>
    public int GetClosestChildIndex()
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (panel == null) return -1;
        Vector3[] corners = panel.worldCorners;
        Vector3 center = (corners[0] + corners[2]) * 0.5f;

        int closest = -1;
        float closestDistance = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            float distance = (child.position - center).sqrMagnitude;
            if (child.gameObject.activeSelf && distance < closestDistance)
            {
                closest = i;
                closestDistance = distance;
            }
        }
        return closest;
    }

    /// <summary>Springs the scroll view so the closest child sits at the panel's centre (as after a drag) and raises CenterOnChildByIndex.</summary>
    public void Recenter()
    {
        UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        int index = GetClosestChildIndex();
        if (scrollView == null || index < 0) return;

        Transform panelTransform = scrollView.panel.cachedTransform;
        Vector3[] corners = scrollView.panel.worldCorners;
        Vector3 offset = panelTransform.InverseTransformPoint(transform.GetChild(index).position)
            - panelTransform.InverseTransformPoint((corners[0] + corners[2]) * 0.5f);
        if (!scrollView.canMoveHorizontally) offset.x = 0f;
        if (!scrollView.canMoveVertically) offset.y = 0f;
        offset.z = 0f;
        SpringPanel.Begin(scrollView.panel.cachedGameObject, panelTransform.localPosition - offset, springStrength);

        if (CenterOnChildByIndex != null) CenterOnChildByIndex(index);
    }
}
