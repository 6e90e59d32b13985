/*
 * Plays looping background music from an indexed clip list through the object's single
 * AudioSource, with volume taken from the GameImpl found in the scene. SetBgm stores the index and
 * PlayBgm plays it. PlaySwitchMusic first plays a one-shot transition clip, waits for it to end,
 * then resumes the stored track. StopBgm clears the clip and resets the index to 0, so the next
 * PlayBgm starts fresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish9
{
    public class FishMusicController : MonoBehaviour
    {

        [SerializeField]
        private AudioClip[] bgm;

        [SerializeField]
        private AudioClip switchBgm;

        private AudioSource source;

        private float volume;

        private bool sfx;

        private float musicVolume;

        private int musicId;

        private void Start()
        {
            CheckMusicStatus();
        }

        public void CheckMusicStatus()
        {
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            musicVolume = gameImpl.musicVolume;
            volume = musicVolume;
            // source is fetched only by the play and stop methods, so until one of them has run,
            // the new volume is just stored and applied on the next play.
            if (source != null)
            {
                source.volume = volume;
            }
        }

        void PlayMusic(AudioClip clip)
        {

            source = GetComponent<AudioSource>();

            // Asking for the clip that is already set neither restarts it nor refreshes its
            // volume.
            if (source.clip != clip) {

                source.clip = clip;
                source.ignoreListenerVolume = true;

                GameImpl gameImpl = FindObjectOfType<GameImpl>();
                if (gameImpl != null)
                {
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

            while (source.isPlaying)
            {
                yield return true;
            }

            PlayBgm();
        }

        public void SetBgm(int value)
        {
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
