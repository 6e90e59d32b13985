/*
 * Plays looping background music on this object's AudioSource at the music volume read from the
 * scene's GameImpl. PlayBgm picks a random clip from bgm. PlaySwitchMusic, run as a coroutine,
 * plays the switch clip once and then starts a random background track. StopBgm stops playback and
 * clears the clip. Each play or stop call fetches the source again, so CheckMusicStatus only
 * updates a source that one of those calls has already set.
 */
using System.Collections;
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class FishMusicController : MonoBehaviour
    {

        [SerializeField] private AudioClip[] bgm;
        [SerializeField] private AudioClip switchBgm;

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
            // The volume is cast to int, so a setting such as 0.5 becomes 0.
            musicVolume = (int)gameImpl.musicVolume;
            volume = musicVolume;
            
            if(source != null)
                source.volume = volume;
        }
        
        private void PlayMusic(AudioClip a)
        {
            source = GetComponent<AudioSource>();
            // Asking for the clip that is already assigned does nothing, so a running track is not
            // restarted.
            if (source.clip != a)
            {
                source.clip = a;
                source.ignoreListenerVolume = true;
                GameImpl gameImpl = FindObjectOfType<GameImpl>();
            
                if (gameImpl != null)
                {
                    volume = (int)gameImpl.musicVolume;
                }
            
                source.volume = volume;
            
                source.loop = true;
                source.Play();
            }
        }
        
        public IEnumerator PlaySwitchMusic()
        {
            source = gameObject.GetComponent<AudioSource>();
            source.clip = switchBgm;
            source.ignoreListenerVolume = true;
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            volume = (int)gameImpl.musicVolume;

            source.volume = volume;
            
            source.loop = false;
            source.Play();
            
            // Waits one frame per loop until the one-shot clip has finished.
            while (source.isPlaying)
                yield return true;
            
            PlayBgm();
        }

        public void SetBgm(int value)
        {
            musicId = value;
            PlayBgm();
        }
        
        public void PlayBgm()
        {
            // Random.Range with int arguments excludes the upper bound, so any index from 0 to
            // bgm.Length - 1 can be picked.
            PlayMusic(bgm[Random.Range(0,bgm.Length)]);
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
