/*
 * Marks its game object in Awake so loading another scene does not destroy it.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class DontDestroyObject : MonoBehaviour
    {
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }

}
