/*
 * Plays named sounds through pools of audio sources grouped by channel: atmosphere, game effects,
 * music, atmosphere effects and UI. Initialize preloads every clip listed in
 * GameResourcesManager.Sounds, finds the scene's AudioSourcesManager and publishes itself as
 * Instance; until then every play request is ignored. Each Play method validates the name, then
 * either refades a source already holding that sound or starts it on the first idle source. The
 * Stop methods fade the matching source out.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.AudioControllers;
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Scripts.Controllers
{
    public class SoundManager : MonoBehaviour
    {
        /// <summary>
        /// Clip cache keyed by sound name. Initialize fills it, and IsCanPlay adds names that are
        /// not yet loaded.
        /// </summary>
        private Dictionary<string, AudioClip> _sounds = new Dictionary<string, AudioClip>();
        public AudioSourcesManager AudioSources;
        public static SoundManager Instance { get; set; }
        private bool _isInitialized;
        /// <summary>
        /// Lowest mixer level in decibels. The volume setters map 0..1 linearly onto -20..0 dB, so
        /// a volume of 0.5 becomes -10.
        /// </summary>
        private const float _minVolume = -20;

        public void Initialize(GameManager gameManager)
        {
            foreach (var s in GameResourcesManager.Sounds)
                _sounds[s.Key] = Resources.Load<AudioClip>(s.Value);

            AudioSources = FindObjectOfType<AudioSourcesManager>();
            Instance = this;
            _isInitialized = true;
        }

        public void SetCommonMusicVolume(float volume)
        {
            // Only the first mixer group matching "Music" is used, and its mixer's exposed
            // MusicVolume parameter receives the mapped level.
            AudioSources.Mixer.FindMatchingGroups("Music")[0].audioMixer.SetFloat("MusicVolume", (_minVolume + 20*volume));
        }

        public void SetCommonFxVolume(float volume)
        {
            AudioSources.Mixer.FindMatchingGroups("Sounds")[0].audioMixer.SetFloat("SoundVolume", (_minVolume + 20 * volume));
        }

        public void PlayAtmoshere(string soundName, float fadeIn = 0, float volume = 1, bool looped = true)
        {
            if (!IsCanPlay(soundName)) return;
            PlaySound(AudioSources.AtmosphereSources, soundName, fadeIn, volume, looped);
        }

        public void SetAtmoshereVolume(string soundName, float volume = 1)
        {
            SetSoundVolume(AudioSources.AtmosphereSources, soundName, volume);
        }

        public void StopAtmoshere(string soundName, float fadeOut = 0)
        {
            StopSound(AudioSources.AtmosphereSources, soundName, fadeOut);
        }

        public void PlayGameFxForced(string soundName, float fadeIn = 0, float volume = 1, bool looped = false)
        {
            if (!IsCanPlay(soundName)) return;
            // Forced play skips the search for a source already holding this sound, so the same
            // effect can start again on another idle source and overlap the first.
            PlaySound(AudioSources.GameFxSources, soundName, fadeIn, volume, looped, true);
        }

        public void PlayGameFx(string soundName, float fadeIn = 0, float volume = 1, bool looped = false)
        {
            if (!IsCanPlay(soundName)) return;
            PlaySound(AudioSources.GameFxSources, soundName, fadeIn, volume, looped);
        }

        public void StopGameFx(string soundName, float fadeOut = 0)
        {
            StopSound(AudioSources.GameFxSources, soundName, fadeOut);
        }

        public void PlayMusic(string soundName, float fadeIn = 0, float volume = 1, bool looped = true)
        {
            if (!IsCanPlay(soundName)) return;
            PlaySound(AudioSources.MusicSources, soundName, fadeIn, volume, looped);
        }

        public void StopMusic(string soundName, float fadeOut = 0)
        {
            StopSound(AudioSources.MusicSources, soundName, fadeOut);
        }

        public void PlayAtmosphereFx(string soundName, float fadeIn = 0, float volume = 1, bool looped = false)
        {
            if (!IsCanPlay(soundName)) return;
            PlaySound(AudioSources.AtmosphereFxSources, soundName, fadeIn, volume, looped);
        }

        public void StopAtmosphereFx(string soundName, float fadeOut = 0)
        {
            StopSound(AudioSources.AtmosphereFxSources, soundName, fadeOut);
        }

        public void PlayUiSound(string soundName, float fadeIn = 0, float volume = 1, bool looped = false)
        {
            if (!IsCanPlay(soundName)) return;
            PlaySound(AudioSources.UiSoundSources, soundName, fadeIn, volume, looped);
        }

        public void StopUiSound(string soundName, float fadeOut = 0)
        {
            StopSound(AudioSources.UiSoundSources, soundName, fadeOut);
        }

        public void PlayWorldObjectSound(string soundName, AudioSource audioSource)
        {
            if (!IsCanPlay(soundName)) return;
            // Bypasses the pooled sources and plays on the caller's own AudioSource at full
            // volume, without looping or fading.
            audioSource.clip = _sounds[soundName];
            audioSource.loop = false;
            audioSource.volume = 1;
            audioSource.Play();

        }

        /// <summary>
        /// Returns false for an empty name or before Initialize. Otherwise it loads a missing clip
        /// by looking up its path in GameResourcesManager.Sounds and returns true, so PlaySound can
        /// index _sounds directly.
        /// </summary>
        private bool IsCanPlay(string soundName)
        {
            if (!_isInitialized || string.IsNullOrEmpty(soundName)) return false;
            if (!_sounds.ContainsKey(soundName))
                _sounds[soundName] = Resources.Load<AudioClip>(GameResourcesManager.Sounds[soundName]);
            return true;
        }

        private void SetSoundVolume(List<SoundSourceController> sourcesToPlay, string soundName, float volume = 1)
        {
            // Only the first busy source playing this sound receives the new volume.
            foreach (var source in sourcesToPlay)
                if (source.IsBusy && source.SoundName == soundName)
                {
                    source.SetSoundVolume(volume);
                    break;
                }
        }

        private void PlaySound(List<SoundSourceController> sourcesToPlay, string soundName, float fadeIn = 0, float volume = 1, bool looped = true, bool forced = false)
        {
            if (!forced)
            {
                // A source whose SoundName matches is refaded to the requested volume instead of a
                // second copy being started; IsBusy is not checked in this search.
                foreach (var source in sourcesToPlay)
                    if (source.SoundName == soundName)
                    {
                        source.FadeSound(fadeIn, volume, false);
                        return;
                    }
            }

            // With no matching source, the first idle one plays the clip. If every source in the
            // pool is busy, the request is dropped without any message.
            foreach(var source in sourcesToPlay)
                if(!source.IsBusy)
                {
                    source.PlaySound(_sounds[soundName], soundName, volume, looped, fadeIn);
                    return;
                }
        }

        private void StopSound(List<SoundSourceController> sourcesToPlay, string soundName, float fadeOut = 0)
        {
            // Fades the first source holding this sound to zero with the last flag set, which the
            // play paths leave false. If no source holds it, only a warning is logged.
            foreach (var source in sourcesToPlay)
                if (source.SoundName == soundName)
                {
                    source.FadeSound(fadeOut, 0, true);
                    return;
                }

            Debug.LogWarning("Sound " + soundName + " is not active! Cant stop it.");
        }
    }
}
