/*
 * Crossfades between two music tracks and mutes the music and sound-effect mixer groups, keeping
 * the mute choices in saved preferences. Initialize starts both tracks together with only the main
 * one audible, so a later switch changes volumes instead of restarting playback. Start loads the
 * saved mute flags and applies them to the mixer. Each toggle method flips its flag, pushes it to
 * the mixer and saves it.
 */
using UnityEngine;
using UnityEngine.Audio;
using Unity.Collections;
using MideLix.Shipyard.Utilities.Extensions;
using PlayerPrefs = MideLix.Shipyard.Utilities.Extensions.PlayerPrefs;

namespace MideLix.VOTOV.Singletons
{
    public class AudioSpeaker : MonoBehaviour
    {
        [Header("Audio Sources")]
        [SerializeField] private AudioSource mainMusic;
        [SerializeField] private AudioSource triviaMusic;

        [Header("Audio Mixer")]
        [SerializeField] private AudioMixer audioMixer;

        private GameManager gameManager;

        [ReadOnly] public bool isMusicMuted;
        [ReadOnly] public bool isSFXMuted;

        /// <summary>
        /// Both sources keep playing from here on, and a track that is "off" is only at volume 0,
        /// which the crossfades depend on.
        /// </summary>
        public void Initialize(GameManager gM)
        {
            gameManager = gM;

            triviaMusic.Play();
            triviaMusic.volume = 0;

            mainMusic.Play();
            mainMusic.volume = 1;
        }

        private void Start()
        {
            isMusicMuted = PlayerPrefs.GetBool("MusicMuted", false);
            isSFXMuted = PlayerPrefs.GetBool("SFXMuted", false);

            // -80 dB silences the group and -6 dB is the level used when it is not muted.
            audioMixer.SetFloat("MusicVolume", isMusicMuted ? -80 : -6);
            audioMixer.SetFloat("SFXVolume", isSFXMuted ? -80 : -6);
        }

        public void PlayMainMusic()
        {
            // Each tween feeds its value into one Adjust*Volume callback, so one track rises
            // toward 1 while the other falls toward 0.
            this.FloatTween(0, 1, 0.5f, AdjustMainVolume);
            this.FloatTween(1, 0, 0.5f, AdjustTriviaVolume);
        }

        public void PlayTriviaMusic()
        {
            this.FloatTween(0, 1, 0.5f, AdjustTriviaVolume);
            this.FloatTween(1, 0, 0.5f, AdjustMainVolume);
        }

        public void AdjustMainVolume(float volume)
        {
            mainMusic.volume = volume;
        }

        public void AdjustTriviaVolume(float volume)
        {
            triviaMusic.volume = volume;
        }

        public void ToggleMusicMute()
        {
            isMusicMuted = !isMusicMuted;
            audioMixer.SetFloat("MusicVolume", isMusicMuted ? -80 : -6);
            PlayerPrefs.SetBool("MusicMuted", isMusicMuted);
        }

        public void ToggleSFXMute()
        {
            isSFXMuted = !isSFXMuted;
            audioMixer.SetFloat("SFXVolume", isSFXMuted ? -80 : -6);
            PlayerPrefs.SetBool("SFXMuted", isSFXMuted);
        }
    }
}
