/*
 * Plays looping background music on the object's AudioSource, with its volume taken from the
 * scene's GameImpl, and can insert a one-time switch clip before the loop resumes. The play and
 * stop methods fetch the source when they run. musicId holds the track index into bgm, and 0 also
 * means that no track has been chosen yet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MinoDex.Dino2 {
    public class FishMusicController : MonoBehaviour {

        [SerializeField]
        AudioClip[] bgm;
        [SerializeField]
        AudioClip switchBgm;

        AudioSource source;
        float volume;

        bool sfx;
        float musicVolume;
        int musicId;

        void Start() {
            CheckMusicStatus();
        }

        /// <summary>
        /// Needs a GameImpl in the scene; the live source is updated only after a play or stop call
        /// has fetched it.
        /// </summary>
        public void CheckMusicStatus() {
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            musicVolume = (int)gameImpl.musicVolume;
            volume = musicVolume;
            if (source != null) {
                source.volume = volume;
            }
        }

        private void PlayMusic(AudioClip a) {
            source = GetComponent<AudioSource>();
            if (source.clip != a) {
                source.clip = a;
                source.ignoreListenerVolume = true;
                GameImpl gameImpl = FindObjectOfType<GameImpl>();
                volume = (int)gameImpl.musicVolume;
                source.volume = volume;
                source.loop = true;
                source.Play();
            }
        }

        /// <summary>
        /// Plays switchBgm once, yields each frame while it sounds, then resumes bgm[musicId];
        /// because the clip has changed, PlayMusic restarts the loop.
        /// </summary>
        public IEnumerator PlaySwitchMusic() {
            source = GetComponent<AudioSource>();
            source.clip = switchBgm;
            source.ignoreListenerVolume = true;
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            volume = (int)gameImpl.musicVolume;
            source.loop = false;
            source.Play();
            while (source.isPlaying) {
                yield return true;
            }
            PlayBgm();
        }

        public void SetBgm(int value) {
            Debug.Log("Set BGM : " + value);
            // Only the first choice after start or StopBgm plays at once; e.g. SetBgm(2) then
            // SetBgm(3) plays bgm[2] and keeps 3 for the next PlayBgm, such as the one at the end
            // of PlaySwitchMusic.
            if (musicId == 0) {
                musicId = value;
                PlayBgm();
            }
            else {
                musicId = value;
            }
        }

        public void PlayBgm() {
            PlayMusic(bgm[musicId]);
        }

        public void StopBgm() {
            source = GetComponent<AudioSource>();
            source.Stop();
            source.clip = null;
            // Resetting to 0 lets the next SetBgm start playing right away.
            musicId = 0;
        }
    }
}
