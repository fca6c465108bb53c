/*
 * Gathers the ratings and achievements controllers that sit on the same GameObject and initializes
 * both with the game manager in one call.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class SocialManager : MonoBehaviour
    {
        #region Properties

        #region Controllers

        public AchievementsController AchievementsController { get; private set; }

        public RatingsController RatingsController { get; private set; }

        #endregion

        public bool IsInitialized { get; set; }

        #endregion

        #region Fields

        private GameManager _gameManager;

        #endregion

        #region Methods

        /// <summary>
        /// Both components must already be attached to this GameObject, because GetComponent
        /// returns null otherwise and the following Init call fails; ratings are initialized before
        /// achievements.
        /// </summary>
        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;

            RatingsController = gameObject.GetComponent<RatingsController>();
            RatingsController.Init(gameManager);
            AchievementsController = gameObject.GetComponent<AchievementsController>();
            AchievementsController.Init(gameManager);
        }

        #endregion
    }
}
