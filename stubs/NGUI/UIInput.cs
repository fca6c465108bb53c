// Stand-in for NGUI's UIInput: its label and the text shown while it is empty.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public string defaultText;
}
