/*
 * Sets up the shop's in-app and rewarded-ad controllers with the shared GameManager. The in-app
 * controller is taken from the scene when present, otherwise it is added to a new ShopScripts
 * child, which is created either way. The rewarded video player has no such fallback and must
 * already be in the scene.
 */
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.MainManagers.InApps;
using UnityEngine;

namespace Assets.Scripts.Controllers.MainManagers {
    public class ShopManager : MonoBehaviour {
        private GameManager _gameManager;
        public OihInAppController InAppController { get; private set; }
        public RewardedVideoPlayer AdPlayer { get; private set; }

        public void Initialize(GameManager gameManager) {
            _gameManager = gameManager;

            GameObject shopScriptsContainer = new GameObject("ShopScripts");
            shopScriptsContainer.transform.parent = gameObject.transform;

            InAppController = FindObjectOfType<OihInAppController>();
            if (InAppController == null) InAppController = shopScriptsContainer.AddComponent<OihInAppController>();
            InAppController.Init(_gameManager);

            AdPlayer = FindObjectOfType<RewardedVideoPlayer>();
            AdPlayer.Initialize(_gameManager);
        }
    }
}
