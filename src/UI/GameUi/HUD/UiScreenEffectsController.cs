/*
 * Flashes a damage overlay: it fades in to half alpha over 0.25 s, holds, then fades out over 1 s.
 * Calls during the fade-in are ignored; later calls restart the effect.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class UiScreenEffectsController : MonoBehaviour
    {
        public UIWidget WidgetToFade;
        public float WidgetShowTime;

        private const float MAX_ALPHA = 0.5f;
        private bool _canInterrupt = true;

        private void OnDisable()
        {
            // Deactivating the object stops its coroutines, possibly mid fade-in, so the flag is
            // reset here to keep later effects from being blocked.
            _canInterrupt = true;
        }


        public void ShowDamageEffect()
        {
            if (_canInterrupt)
            {
                StopAllCoroutines();
                StartCoroutine(ShowEffectCoroutine());
            }
        }

        private IEnumerator ShowEffectCoroutine()
        {
            _canInterrupt = false;
            WidgetToFade.alpha = 1;

            //Fade in
            float fadeTime = 0;
            while (fadeTime < 0.25f)
            {
                fadeTime += Time.deltaTime;
                // Ramps alpha from 0 to MAX_ALPHA across the 0.25 s.
                WidgetToFade.alpha = fadeTime * 4 * MAX_ALPHA;
                yield return new WaitForEndOfFrame();
            }

            _canInterrupt = true;
            // With WidgetShowTime 2, the effect is a 0.25 s fade in, a 1.5 s hold and a 1 s fade
            // out.
            yield return new WaitForSeconds(WidgetShowTime - .5f);

            //Fade out
            fadeTime = 1f;
            while (fadeTime > 0)
            {
                fadeTime -= Time.deltaTime;
                WidgetToFade.alpha = fadeTime * MAX_ALPHA;
                yield return new WaitForEndOfFrame();
            }

            WidgetToFade.alpha = 0;
        }

    }
}
