/*
 * Fades a blur shader on this object's renderer in and out over time. Initialize must run first to
 * cache the renderer and its material. EnableEffect and DisableEffect each start a coroutine that
 * steps the blur every frame, and each stops the other's coroutine so the two never fight over the
 * value. The renderer is switched on when a fade-in starts and off only after a fade-out finishes.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Controllers.Effects
{
    public class BlurEffectController : MonoBehaviour
    {
        private GameManager _gameManager;
        private Transform _cachedTransform;
        private Material _material;
        private Renderer _renderer;
        /// <summary>
        /// Last normalized strength written, kept so a fade-out can start from wherever an
        /// interrupted fade-in stopped.
        /// </summary>
        private float _effectValue;
        private const float MIN_EFFECT_VALUE = 0f;
        private const float MAX_EFFECT_VALUE = 10f;

        private Coroutine _enableCoroutine;
        private Coroutine _disableCoroutine;

        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
            _cachedTransform = transform;
            _renderer = _cachedTransform.GetComponent<Renderer>();
            _material = _renderer.material;
        }

        public void EnableEffect(float effectValue, float adjustTime)
        {
            if (_disableCoroutine != null) StopCoroutine(_disableCoroutine);
            _enableCoroutine = StartCoroutine(EnableEffectCoroutine(effectValue, adjustTime));
        }

        public void DisableEffect(float adjustTime)
        {
            if (_enableCoroutine != null) StopCoroutine(_enableCoroutine);
            _disableCoroutine = StartCoroutine(DisableEffectCoroutine(adjustTime));
        }

        private void SetEffectValue(float effectValue)
        {
            _effectValue = effectValue;
            // Mathf.Lerp clamps its factor to 0..1, so a strength of 0.5 gives a blur size of 5
            // and anything above 1 gives 10.
            _material.SetFloat("_blurSizeXY", Mathf.Lerp(MIN_EFFECT_VALUE, MAX_EFFECT_VALUE, effectValue));
        }

        private IEnumerator EnableEffectCoroutine(float effectValue, float adjustTime)
        {
            SetEffectValue(MIN_EFFECT_VALUE);
            _renderer.enabled = true;
            var changeTime = 0f;
            while (changeTime < adjustTime)
            {
                SetEffectValue(effectValue * (changeTime / adjustTime));
                changeTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            SetEffectValue(effectValue);
            _enableCoroutine = null;
        }

        private IEnumerator DisableEffectCoroutine(float adjustTime)
        {
            var changeTime = adjustTime;
            // The fade-out scales down from the current strength: if a fade-in stopped at 0.4 and
            // adjustTime is 2, the value is 0.2 one second in and 0 at the end.
            var startEffectValue = _effectValue;
            while (changeTime > 0)
            {
                SetEffectValue(startEffectValue * (changeTime / adjustTime));
                changeTime -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            SetEffectValue(MIN_EFFECT_VALUE);
            _renderer.enabled = false;
            _disableCoroutine = null;
        }
    }
}
