using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// A stand-in head collider that forwards water events to the real head.
    /// </summary>
    public class DummyPlayerHeadObject : MonoBehaviour
    {
        public PlayerHeadObject PlayerRealHead;
    }
}
