using UnityEngine;

namespace Assets.Scripts.Models.MapConstructions
{
    /// <summary>
    /// Unity serializes PartType, so each template prefab sets it in the Inspector.
    /// </summary>
    public class ConstructionCustomTemplate : MonoBehaviour
    {
        public Items.ConstructionCustomType PartType;  //what are we building now?
    }

}
