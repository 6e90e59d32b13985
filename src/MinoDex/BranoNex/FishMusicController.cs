/*
 * Plays looping background music through this object's AudioSource, at the volume held by the
 * GameImpl in the scene. SetBgm picks a track from bgm and PlayBgm plays it. PlaySwitchMusic plays
 * a one-shot transition clip and then goes back to the current track. StopBgm clears the source
 * and the track index, so the next PlayBgm starts the first track again.
 */
using System.Collections;
using UnityEngine;

namespace MinoDex.BranoNex
{
    public class FishMusicController : MonoBehaviour
    {
        [SerializeField]
        private AudioClip[] bgm;

        [SerializeField]
        private AudioClip switchBgm;

        private AudioSource source;

        float volume;

        private bool sfx;

        private float musicVolume;

        int musicId;

        void Start()
        {
            CheckMusicStatus();
        }

        public void CheckMusicStatus()
        {
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            musicVolume = gameImpl.musicVolume;
            volume = musicVolume;
            // Until a play or stop method has fetched the source it is null, so only the cached
            // volume changes here.
            if (source != null) {
                source.volume = volume;
            }
        }

        void PlayMusic(AudioClip _clip)
        {
            source = GetComponent<AudioSource>();

            // Asking for the clip that is already loaded does nothing, so calling PlayBgm again
            // does not restart the track.
            if (source.clip != _clip)
            {
                source.clip = _clip;
                source.ignoreListenerVolume = true;

                GameImpl gameImpl = FindObjectOfType<GameImpl>();
                if (gameImpl != null) {
                    volume = gameImpl.musicVolume;
                }

                source.volume = volume;
                source.loop = true;
                source.Play();
            }
        }

        public IEnumerator PlaySwitchMusic()
        {
            source = GetComponent<AudioSource>();
            source.clip = switchBgm;
            source.ignoreListenerVolume = true;

            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            volume = gameImpl.musicVolume;

            source.volume = volume;
            source.loop = false;

            source.Play();

            // This must run under StartCoroutine. It yields once per frame until the clip ends and
            // then resumes the chosen track, which restarts because the source now holds the
            // switch clip.
            while (source.isPlaying) {
                yield return true;
            }

            PlayBgm();
        }

        public void SetBgm(int value) {
            musicId = value;
            PlayBgm();
        }

        public void PlayBgm()
        {
            PlayMusic(bgm[musicId]);
        }

        public void StopBgm()
        {
            source = GetComponent<AudioSource>();
            source.Stop();
            source.clip = null;
            musicId = 0;
        }
        
    }
}
