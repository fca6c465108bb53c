/*
 * Initializes Unity Ads for the running platform and plays a rewarded video, crediting a fixed
 * amount of money when viewing finishes. Start initializes the ads, and Initialize must supply the
 * GameManager before any result arrives, because dialogs, money and analytics go through it. The
 * _tryingToStartAd flag lets only one attempt run at a time. The coroutine polls readiness for up
 * to five seconds, then either shows the ad or an error dialog. The show-result callback or StopAd
 * clears the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Assets.Scripts.Controllers.MainManagers
{
    public class RewardedVideoPlayer : MonoBehaviour
    {
        [SerializeField]
        private bool testMode = false;

        [SerializeField]
        private string androidGameId = "ANDROID_GAME_ID";
        [SerializeField]
        private string iosGameId = "IOS_GAME_ID";

        private GameManager _gameManager;
        private Coroutine _playAdCoroutine;

        private const int MoneyToWatch = 15;
        private const float WaitForAdTime = 5f;

        /// <summary>
        /// Set when PlayAd begins an attempt and cleared on every path that ends it.
        /// </summary>
        private bool _tryingToStartAd;

        void Start() {
            InitializeAds();
        }

        public void Initialize(GameManager gameManager)
        {
            this._gameManager = gameManager;
            this._tryingToStartAd = false;
        }

        /// <summary>
        /// Uses the iOS id only on IPhonePlayer and the Android id on every other platform. It
        /// skips setup when ads are unsupported or already initialized.
        /// </summary>
        private void InitializeAds()
        {
            if (Advertisement.isSupported && !Advertisement.isInitialized)
            {
                string gameId = null;
                gameId = Application.platform == RuntimePlatform.IPhonePlayer ? this.iosGameId : this.androidGameId;
                Advertisement.Initialize(gameId, this.testMode);
            }
        }

        public void PlayAd()
        {
            if(_tryingToStartAd)
                return;

            _tryingToStartAd = true;

            // When ads are not ready yet, this only starts initialization and clears the flag, so
            // the caller must call PlayAd again.
            if(!Advertisement.isInitialized)
            {
                InitializeAds();
                _tryingToStartAd = false;
                return;
            }

            _playAdCoroutine = StartCoroutine(PlayAdCoroutine());
        }

        /// <summary>
        /// Clearing the flag lets a new PlayAd start at once, even if an ad is already on screen.
        /// </summary>
        public void StopAd()
        {
            if(_playAdCoroutine != null)
                StopCoroutine(_playAdCoroutine);
            _tryingToStartAd = false;
        }

        IEnumerator PlayAdCoroutine()
        {
            // Checks readiness every 0.1 seconds, adding 0.1 to the counter each pass, so it waits
            // at most about 50 times before giving up.
            for(float currentAdWaitTime = 0; !Advertisement.IsReady() &&
                    currentAdWaitTime < WaitForAdTime;
                    currentAdWaitTime += 0.1f)
            {
                yield return new WaitForSeconds(0.1f);
            }

            if (Advertisement.IsReady())
            {
                ShowOptions options = new ShowOptions();
                options.resultCallback = VideoAdPlayerHandleShowResult;

                Advertisement.Show(options);
            }
            else
            {
                ShowErrorWindow();

                _tryingToStartAd = false;
            }
        }

        private void ShowErrorWindow()
        {
            Dictionary<string, object> messageDict = new Dictionary<string, object>
                {
                    { "text", "ui-ads_not_available" },
                    { "title", "ui-warning" } 
                };
            _gameManager.DisplayManager.ShowDialogView(
                "WarningDialog", messageDict);
        }

        /// <summary>
        /// Finished adds MoneyToWatch (15) to the stored total. The analytics event is logged for
        /// every result, including failed and skipped. The flag is cleared last.
        /// </summary>
        void VideoAdPlayerHandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Failed:
                    ShowErrorWindow();
                    Debug.LogError("The ad failed to be shown.");
                    break;
                case ShowResult.Skipped:
                    Dictionary<string, object> messageDict =
                        new Dictionary<string, object>
                        {
                            { "text", "ui-ad_was_skipped" },
                            { "title", "ui-warning" }
                        };
                    _gameManager.DisplayManager.ShowDialogView(
                        "WarningDialog", messageDict);
                    Debug.Log(
                        "The ad was skipped before reaching the end.");
                    break;
                case ShowResult.Finished:
                    int caps = _gameManager.GameMoney.GetMoneyAmount();
                    caps += MoneyToWatch;
                    _gameManager.GameMoney.WriteMoney(caps, MoneyToWatch);
                    break;
            }

            _gameManager.DataManager.Analytics.LogEvent(
                    "Watch video", "Watch video", "Watch video", 1);

            _tryingToStartAd = false;
        }
    }
}
