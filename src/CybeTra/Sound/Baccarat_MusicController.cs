// Project class (was missing): plays the baccarat background music at the volume kept by the game settings.
using CybeTra.Game;
using UnityEngine;

namespace CybeTra.Sound
{
    /// <summary>
    /// Loops the game music on one AudioSource. The volume (0 to 1) is GameImpl's music volume;
    /// PlayOn and PlayOff switch it between the last audible value and 0.
    /// </summary>
    public class Baccarat_MusicController : MonoBehaviour
    {
        [SerializeField] private AudioSource musicSource;
        [SerializeField] private AudioClip gameMusic;
        [SerializeField] private AudioClip buttonClip;

        private float musicVolume = 1f;
        private float lastVolume = 1f;

        private void Awake()
        {
            if (musicSource == null)
            {
                musicSource = gameObject.AddComponent<AudioSource>();
            }
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            if (gameImpl != null)
            {
                musicVolume = gameImpl.musicVolume;
            }
            if (musicVolume > 0)
            {
                lastVolume = musicVolume;
            }
            musicSource.volume = musicVolume;
        }

        /// <summary>
        /// Starts the table music from the beginning, looping.
        /// </summary>
        public void PlayGame()
        {
            musicSource.clip = gameMusic;
            musicSource.loop = true;
            musicSource.volume = musicVolume;
            musicSource.Play();
        }

        public float GetMusicVolume()
        {
            return musicVolume;
        }

        public void SetMusicVolume(float value)
        {
            musicVolume = Mathf.Clamp01(value);
            if (musicVolume > 0)
            {
                lastVolume = musicVolume;
            }
            musicSource.volume = musicVolume;
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            if (gameImpl != null)
            {
                gameImpl.SetMusicVolume(musicVolume);
            }
        }

        public bool MusicCondition()
        {
            return musicVolume > 0;
        }

        public void PlayOn()
        {
            SetMusicVolume(lastVolume > 0 ? lastVolume : 1f);
        }

        public void PlayOff()
        {
            float keep = musicVolume > 0 ? musicVolume : lastVolume;
            SetMusicVolume(0);
            lastVolume = keep;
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
