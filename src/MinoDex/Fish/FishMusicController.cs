// Joined from MinoDex.Fish4.FishMusicController (the family copy of the shared fish framework), namespace changed to MinoDex.Fish.
using System.Collections;
using UnityEngine;

namespace MinoDex.Fish
{

    public class FishMusicController : MonoBehaviour
    {
        /// <summary>
        /// PlayBgm indexes this array with musicId, so musicId has to be a valid index into it or
        /// the lookup throws.
        /// </summary>
        [SerializeField] AudioClip[] bgm;
        [SerializeField] AudioClip switchBgm;
        [SerializeField] AudioClip bgmBoss;
        /// <summary>
        /// Filled from GetComponent only inside PlayMusic, PlaySwitchMusic and StopBgm, so it is
        /// null until one of them runs.
        /// </summary>
        AudioSource source;
        float volume;
        bool sfx;
        float musicVolume;
        int musicId;

        void Start()
        {
            CheckMusicStatus();
        }

        /// <summary>
        /// If no GameImpl is found, the last cached musicVolume is reused; that is 0 before any
        /// read succeeds. The volume write is skipped while source is still null.
        /// </summary>
        public void CheckMusicStatus()
        {
            GameImpl gi = FindObjectOfType<GameImpl>();
            if (gi != null)
            {
                musicVolume = gi.musicVolume;
            }
            volume = musicVolume;
            if (source != null)
            {
                source.volume = volume;
            }
        }
        void PlayMusic(AudioClip bgmClip)
        {
            source = GetComponent<AudioSource>();
            // When the requested clip is already assigned, nothing happens, so calling PlayBgm
            // again with the same musicId does not restart the track.
            if (source.clip != bgmClip)
            {
                source.clip = bgmClip;
                source.ignoreListenerVolume = true;

                GameImpl gi = FindObjectOfType<GameImpl>();

                if (gi != null)
                {
                    volume = gi.musicVolume;
                }
                source.volume = volume;
                source.loop = true;
                source.Play();
            }
        }
        /// <summary>
        /// Coroutine that has to run through StartCoroutine. It plays switchBgm once without
        /// looping, yields every frame while it sounds, and then resumes bgm[musicId].
        /// </summary>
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
            // The clip now holds switchBgm, so PlayMusic sees a different clip and restarts the
            // background track from the beginning.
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
            // Resetting musicId to 0 makes the next PlayBgm start bgm[0].
            musicId = 0;
        }
        public void PlayBossBgm()
        {
            PlayMusic(bgmBoss);
        }
    }

}
