/*
 * Shows a full-screen loading overlay with a progress bar and fades it out after a new scene
 * loads. Show turns everything on at full opacity and cancels any running fade. Unity's
 * OnLevelWasLoaded message then hides the content and starts FadeBackground, which clears
 * IsEnabled when done. Meanwhile, Update mirrors the progress of an async scene load set through
 * SetLoadLevelAsyncOperation.
 */
using Assets.Scripts.UI.UiHelpScripts;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.LoadingUi {
    public class LoaderScreen : MonoBehaviour {
        public UISprite LoaderBackground;
        public UITexture LoaderBackgroundImage;
        public BoxCollider LoaderBackgroundCollider;
        public GameObject LoaderContent;
        public UILabel PlayerIdText;
        public UiProgressBarController LoadingBar;
        public bool IsEnabled { get; private set; }

        private Coroutine _fadeCoroutine;
        private AsyncOperation _loadLevelAsyncOperation;
        private bool _loadingLevel;

        public void Initialize() {
            LoaderBackground.gameObject.SetActive(false);
            LoaderContent.SetActive(false);
            IsEnabled = false;
        }

        public void Show() {
            LoadingBar.Disable();
            // Stopping a fade partway would leave the background partly transparent, so alpha is
            // reset to 1.
            if (_fadeCoroutine != null) {
                StopCoroutine(_fadeCoroutine);
                LoaderBackground.color = new Color(LoaderBackground.color.r, LoaderBackground.color.g,
                    LoaderBackground.color.b, 1f);
                _fadeCoroutine = null;
            }

            LoaderBackground.gameObject.SetActive(true);
            LoaderBackgroundImage.enabled = true;
            LoaderBackgroundCollider.enabled = true;
            LoaderContent.SetActive(true);
            IsEnabled = true;
        }

        public void SetProgressBarFillAmount(float fillAmount) { LoadingBar.SetFillAmount(fillAmount); }
        public void SetProgressBarFillAmount(float fillAmount, string textToShow) { LoadingBar.SetFillAmount(fillAmount, textToShow); }

        public void ShowPlayerId(string playerId) { PlayerIdText.text = playerId; }

        void OnLevelWasLoaded(int level) {
            _fadeCoroutine = StartCoroutine(FadeBackground());
            LoaderContent.SetActive(false);
            LoadingBar.Disable();
        }

        IEnumerator FadeBackground() {
            // The background stays fully opaque for one second before fading starts.
            yield return new WaitForSeconds(1f);
            LoaderBackgroundImage.enabled = false;
            float fadeTime = 2f;
            float currentFadeTime = fadeTime;
            while (currentFadeTime > 0) {
                LoaderBackground.color = new Color(LoaderBackground.color.r, LoaderBackground.color.g,
                    LoaderBackground.color.b, currentFadeTime / fadeTime);
                currentFadeTime -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            LoaderBackground.gameObject.SetActive(false);
            LoaderBackgroundCollider.enabled = false;
            // Alpha is restored to 1 so the next Show starts opaque; the collider stays enabled
            // until this point.
            LoaderBackground.color = new Color(LoaderBackground.color.r, LoaderBackground.color.g,
                LoaderBackground.color.b, 1f);
            IsEnabled = false;
            _fadeCoroutine = null;
        }

        void Update() { CheckIfLoadingLevel(); }

        public void SetLoadLevelAsyncOperation(AsyncOperation asyncOper) { _loadLevelAsyncOperation = asyncOper; }

        void CheckIfLoadingLevel() {
            // The bar tracks progress only while the operation is unfinished. The operation is
            // kept after it finishes and isDone stays true, so _loadingLevel makes the disable
            // below run only once.
            if (_loadLevelAsyncOperation != null && !_loadLevelAsyncOperation.isDone) {
                LoadingBar.SetFillAmount(_loadLevelAsyncOperation.progress);
                _loadingLevel = true;
            }
            else if (_loadingLevel) {
                _loadingLevel = false;
                LoadingBar.Disable();
            }
        }
    }
}
