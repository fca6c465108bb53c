using UnityEngine;

namespace Assets.Scripts.Models
{
    /// <summary>
    /// Ссылка на объект, по которому приходится попадание
    /// </summary>
    public class HitableReference : MonoBehaviour
    {
        /// <summary>
        /// The object a hit counts against, when the collider sits on another object.
        /// </summary>
        public GameObject HitableObject;
    }
}
