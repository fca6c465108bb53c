// Stand-in for NGUI's NGUITools: adding children and finding components up the hierarchy.
using UnityEngine;

public static class NGUITools
{
    /// <summary>A copy of prefab (or a new empty object when prefab is null) under parent, at its origin, scale one, on its layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = prefab != null ? Object.Instantiate(prefab) : new GameObject();
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>The first T on go or on one of its parents.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T component = t.GetComponent<T>();
            if (component != null) return component;
        }
        return null;
    }
}
