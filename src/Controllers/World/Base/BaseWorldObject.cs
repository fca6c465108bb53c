/*
 * Base for world components that are initialized with the game manager, which it keeps for
 * subclasses to use.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Base
{
    public class BaseWorldObject : MonoBehaviour, IInitializable
    {
        protected GameManager GameManager;

        public virtual void Init(GameManager gameManager)
        {
            GameManager = gameManager;
        }
    }
}
