/*
 * Shows a log message with a short bounce and a timed fade-out, both driven by one coroutine. New
 * messages are dropped while the bounce runs. After it ends, a new message stops the running fade
 * and restarts at full alpha.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class InfoLogTextController : MonoBehaviour
    {
        public UIWidget WidgetToFade;
        public UILabel TextLabel;
        public float TextShowTime;

        private bool _canInterrupt = true;


        public void ShowText(string textToShow)
        {
            if (_canInterrupt)
            {
                StopAllCoroutines();
                TextLabel.text = textToShow;
                StartCoroutine(ShowTextCoroutine());
            }
        }

        private IEnumerator ShowTextCoroutine()
        {
            _canInterrupt = false;
            WidgetToFade.alpha = 1;

            Vector3 currPosition = Vector3.zero;
            TextLabel.transform.localPosition = currPosition;

            float fadeTime = 0;
            // The label rises 40 units per second for 0.25 s, to about 10, then falls back along
            // the same path.
            while (fadeTime < 0.25f)
            {
                fadeTime += Time.deltaTime;
                currPosition.y = fadeTime * 40;
                TextLabel.transform.localPosition = currPosition;
                yield return new WaitForEndOfFrame();
            }

            while (fadeTime > 0)
            {
                fadeTime -= Time.deltaTime;
                currPosition.y = fadeTime * 40;
                TextLabel.transform.localPosition = currPosition;
                yield return new WaitForEndOfFrame();
            }

            TextLabel.transform.localPosition = Vector3.zero;
            // From here on, new text may interrupt the fade.
            _canInterrupt = true;

            // With TextShowTime 3, the bounce takes about 0.5 s, this wait 1.5 s and the fade 1 s,
            // so the message lasts about 3 s in all.
            yield return new WaitForSeconds(TextShowTime - 1.5f);

            fadeTime = 1;
            while (fadeTime > 0)
            {
                fadeTime -= Time.deltaTime;
                WidgetToFade.alpha = fadeTime;
                yield return new WaitForEndOfFrame();
            }
            WidgetToFade.alpha = 0;
        }

    }
}
