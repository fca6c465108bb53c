/*
 * Holds the audio mixer and separate lists of sound channels for atmosphere, game effects, music,
 * atmosphere effects and UI, assigned in the inspector for other code to pick from.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.AudioControllers;
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Scripts.Controllers
{
    public class AudioSourcesManager : MonoBehaviour
    {
        public AudioMixer Mixer;

        public List<SoundSourceController> AtmosphereSources;

        public List<SoundSourceController> GameFxSources;

        public List<SoundSourceController> MusicSources;

        public List<SoundSourceController> AtmosphereFxSources;

        public List<SoundSourceController> UiSoundSources;
    }
}
