// Stand-in for AQUAS's AQUAS_Reflection (the water's planar reflection script): renders nothing.
using UnityEngine;

public class AQUAS_Reflection : MonoBehaviour
{
}
