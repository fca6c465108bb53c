/*
 * Wraps one AudioSource as a reusable channel that plays a named clip, optionally fading in, and
 * can fade or set its volume on request. IsBusy and SoundName mark the channel as taken while a
 * clip plays, and Update clears both once the source stops, so callers can find idle channels by
 * checking IsBusy. At most one fade coroutine runs at a time, because each public call stops the
 * previous one before changing the volume.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Controllers.AudioControllers
{
    public class SoundSourceController : MonoBehaviour
    {
        public bool IsBusy;

        public string SoundName;

        private AudioSource _audioSource;

        private Coroutine _fadeCoroutine;

        private void Awake()
        {
            _audioSource = GetComponent<AudioSource>();

            IsBusy = false;
        }

        public void PlaySound(AudioClip audioClip, string soundName, float volume = 1f, bool looped = false, float fadeIn = 0f)
        {
            // Stopping the old fade first keeps it from overwriting the new volume on later
            // frames.
            if (_fadeCoroutine != null)
                StopCoroutine(_fadeCoroutine);
            IsBusy = true;

            SoundName = soundName;

            _audioSource.clip = audioClip;
            _audioSource.loop = looped;
             
            // With a fade-in the source starts silent and the coroutine raises it from 0 to the
            // requested volume; if the source is inactive the method returns before Play, and
            // Update then clears IsBusy because nothing is playing.
            if (fadeIn > 0)
            {
                _audioSource.volume = 0f;
                if (_audioSource == null || !_audioSource.isActiveAndEnabled || gameObject == null)
                    return;
                _fadeCoroutine = StartCoroutine(FadeSound(fadeIn, 0f, volume));
            }
            else
            {
                _audioSource.volume = volume;
            }

            _audioSource.Play();
        }

        public void SetSoundVolume(float endVolume)
        {
            if (_fadeCoroutine != null)
                StopCoroutine(_fadeCoroutine);
            if (_audioSource == null || !_audioSource.isActiveAndEnabled || gameObject == null)
                return;
            _audioSource.volume = endVolume;
        }

        /// <summary>
        /// Fades from the current volume to endVolume; with stopSound playback halts when the fade
        /// ends, after which Update frees the channel.
        /// </summary>
        public void FadeSound(float fadeTime, float endVolume, bool stopSound = false)
        {
            if (_fadeCoroutine != null)
                StopCoroutine(_fadeCoroutine);
            if (_audioSource == null || !_audioSource.isActiveAndEnabled || gameObject == null)
                return;
            _fadeCoroutine = StartCoroutine(FadeSound(fadeTime, _audioSource.volume, endVolume, stopSound));
        }

        /// <summary>
        /// Example: fadeTime 2 from volume 1 to 0 at 0.5 s per frame gives 0.75, 0.5, 0.25 and 0,
        /// because currentTime is clamped so the last step lands on endVolume; a fadeTime of 0
        /// skips the loop and sets endVolume at once.
        /// </summary>
        private IEnumerator FadeSound(float fadeTime, float startVolume, float endVolume, bool stopSound = false)
        {
            float currentTime = 0;
            while (currentTime < fadeTime)
            {
                currentTime += Time.deltaTime;
                if (currentTime > fadeTime)
                    currentTime = fadeTime;

                yield return new WaitForEndOfFrame();

                _audioSource.volume = Mathf.Lerp(startVolume, endVolume, currentTime / fadeTime);
            }
            _audioSource.volume = endVolume;
            if (stopSound) _audioSource.Stop();
        }

        private void Update()
        {
            if (IsBusy && !_audioSource.isPlaying)
            {
                SoundName = string.Empty;
                IsBusy = false;
            }
        }

        private void OnDestroy()
        {
            // Stopping coroutines here keeps a running fade from touching the source after this
            // object is destroyed.
            StopAllCoroutines();
        }
    }
}
