/*
 * Plays an intro sequence using a fade quad over the camera, plus sounds. Awake makes the quad
 * opaque and hides the engine fire. StartFadeIn clears the quad over 3.5 s and starts a looping
 * engine sound, and StartFadeOut covers the view again over 4 s while showing a full-screen
 * caption. The other public methods switch to crash sounds, show the fire, and start a new game
 * behind the loader screen.
 */
using System.Collections;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.UI.UiHelpScripts
{
    public class CameraFadeControl : MonoBehaviour
    {
        public Renderer FadeQuadRenderer;
        public GameObject EngineFire;

        private GameManager _gameManager;

        private void Awake()
        {
            _gameManager = FindObjectOfType<GameManager>();
            var fadeMat = FadeQuadRenderer.material;
            fadeMat.color = new Color(fadeMat.color.r, fadeMat.color.g, fadeMat.color.b, 1f);
            EngineFire.SetActive(false);
        }

        public void StartFadeIn()
        {
            StartCoroutine(ChangeAlpha(3.5f, 1f, 0f));
            _gameManager.SoundManager.PlayAtmoshere("airplane_engine_work", 0.5f, 1f, true);
        }

        public void StartFadeOut()
        {
            StartCoroutine(ChangeAlpha(4f, 0f, 1f));
            _gameManager.DisplayManager.FullScreenText.ShowText("OCEAN IS HOME", 3f, 4f, 2f);
        }

        /// <summary>
        /// Each frame sets alpha to Lerp(from, to, elapsed / time). For example, fading from 1 to 0
        /// over 3.5 s gives alpha 0.5 at 1.75 s. The loop stops once elapsed reaches time.
        /// </summary>
        private IEnumerator ChangeAlpha(float time, float from, float to)
        {
            var mat = FadeQuadRenderer.material;
            var timeChange = 0f;

            while (timeChange < time)
            {
                mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, Mathf.Lerp(from, to, timeChange / time));
                timeChange += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }

        public void StartEngineFailureSounds()
        {
            _gameManager.SoundManager.StopAtmoshere("airplane_engine_work", 0f);
            _gameManager.SoundManager.PlayAtmoshere("airplane_crash", 0f, 1f, false);
        }

        public void StartEngineFire()
        {
            EngineFire.SetActive(true);
        }

        public void StartNewGame()
        {
            _gameManager.DisplayManager.LoaderScreen.Show();
            _gameManager.DisplayManager.LoaderScreen.ShowPlayerId(_gameManager.GameServerApi.User.UserName);
            _gameManager.DataManager.SaveLoadManager.StartNewGame();
        }
    }
}
