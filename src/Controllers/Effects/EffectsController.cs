/*
 * Holds an inspector-assigned bullet hit controller and keeps the game manager that Initialize
 * receives.
 */
using UnityEngine;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.Characters.PlayerControllers;

namespace Assets.Scripts.Controllers.Effects
{
    public class EffectsController : MonoBehaviour
    {
        #region Inspector
        public BulletHitController BulletHitController;

        #endregion

        #region private fields
        private GameManager _gameManager;

        #endregion

        #region public methods
        /// <summary>
        /// Until this is called, the stored game manager is null.
        /// </summary>
        public void Initialize(GameManager gameManager)
        {
            this._gameManager = gameManager;
        }
        #endregion
    }
}
