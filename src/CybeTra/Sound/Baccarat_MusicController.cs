// Project class (was missing): plays the baccarat background music at the volume kept by the game settings.
using CybeTra.Game;
using UnityEngine;

namespace CybeTra.Sound
{
    /// <summary>
    /// Loops the game music on one AudioSource, at the music volume (Baccarat_VolumeController).
    /// </summary>
    public class Baccarat_MusicController : Baccarat_VolumeController
    {
        [SerializeField] private AudioSource musicSource;
        [SerializeField] private AudioClip gameMusic;
        [SerializeField] private AudioClip buttonClip;

        protected override void Awake()
        {
            if (musicSource == null)
            {
                musicSource = gameObject.AddComponent<AudioSource>();
            }
            base.Awake();
            musicSource.volume = volume;
        }

        protected override float SavedVolume(GameImpl gameImpl)
        {
            return gameImpl.musicVolume;
        }

        protected override void SaveVolume(GameImpl gameImpl, float value)
        {
            gameImpl.SetMusicVolume(value);
        }

        protected override void ChangeVolume(float value)
        {
            base.ChangeVolume(value);
            musicSource.volume = volume;
        }

        /// <summary>
        /// Starts the table music from the beginning, looping.
        /// </summary>
        public void PlayGame()
        {
            musicSource.clip = gameMusic;
            musicSource.loop = true;
            musicSource.volume = volume;
            musicSource.Play();
        }

        public float GetMusicVolume()
        {
            return volume;
        }

        public void SetMusicVolume(float value)
        {
            ChangeVolume(value);
        }

        public bool MusicCondition()
        {
            return volume > 0;
        }

        /// <summary>
        /// The click of the music switch, played once on the music source's object.
        /// </summary>
        public void PlaySfxBtn()
        {
            if (buttonClip != null)
            {
                musicSource.PlayOneShot(buttonClip);
            }
        }
    }
}
