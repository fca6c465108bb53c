// Stand-in for NGUI's UICamera: no input is read; Click and Drop deliver a tap or a drop by message.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>Stand-in only: what a tap on go delivers (press, release, click).</summary>
    public static void Click(GameObject go)
    {
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Stand-in only: what releasing the dragged object over target delivers.</summary>
    public static void Drop(GameObject target, GameObject dragged)
    {
        target.SendMessage("OnDrop", dragged, SendMessageOptions.DontRequireReceiver);
    }
}
