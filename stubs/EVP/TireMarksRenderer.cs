// Stand-in for Edy's Vehicle Physics' TireMarksRenderer (EVP): draws no marks.
using UnityEngine;

namespace EVP
{
    public class TireMarksRenderer : MonoBehaviour
    {
    }
}
