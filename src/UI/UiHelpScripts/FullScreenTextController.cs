/*
 * Shows a full-screen label that fades in, stays, fades out and is then disabled. ShowText resets
 * the alpha to zero and starts ShowAndHideText. That coroutine drives ChangeAlpha coroutines,
 * which lerp the label's alpha every frame.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.UI.UiHelpScripts
{
    public class FullScreenTextController : MonoBehaviour
    {
        public UILabel Text;

        private Color _textColor;

        private void Awake()
        {
            _textColor = Text.color;
            Text.enabled = false;
        }

        public void ShowText(string text, float fadeInTime, float showTime, float fadeOutTime)
        {
            Text.text = text;
            Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, 0);
            Text.enabled = true;
            StartCoroutine(ShowAndHideText(text, fadeInTime, showTime, fadeOutTime));
        }

        private IEnumerator ShowAndHideText(string text, float fadeInTime, float showTime, float fadeOutTime)
        {
            // The fade-in is not awaited. The wait below covers it plus the display time, so with
            // fadeIn 0.5 and show 2 the fade-out starts after 2.5 seconds.
            StartCoroutine(ChangeAlpha(fadeInTime, 0, 1));
            yield return new WaitForSeconds(fadeInTime + showTime);
            yield return StartCoroutine(ChangeAlpha(fadeOutTime, 1, 0));
            Text.enabled = false;
        }

        private IEnumerator ChangeAlpha(float time, float from, float to)
        {
            var timeChange = 0f;
            while (timeChange < time)
            {
                Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, Mathf.Lerp(from, to, timeChange / time));
                timeChange += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
