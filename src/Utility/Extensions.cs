/*
 * Adds a GameObject extension that passes a GameManager to every IInitializable component on the
 * object.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World.Base;
using UnityEngine;

namespace Assets.Scripts.Utility
{
    public static class Extensions
    {
        /// <summary>
        /// Only components on this GameObject are reached, not those on its children. Each one gets
        /// the same GameManager.
        /// </summary>
        public static void Initialize(this GameObject gameObject, GameManager gameManager)
        {
            var initializables = gameObject.GetComponents<IInitializable>();
            if (initializables != null)
            {
                foreach (var initializable in initializables)
                    initializable.Init(gameManager);
            }
        }
    }
}
