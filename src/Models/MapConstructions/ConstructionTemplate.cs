using UnityEngine;

namespace Assets.Scripts.Models.MapConstructions
{
    public class ConstructionTemplate : MonoBehaviour
    {
        /// <summary>
        /// Serialized by Unity, so each template prefab sets its own type.
        /// </summary>
        public Items.ConstructionObjectType PartType;  //what are we building now?


    }

}
