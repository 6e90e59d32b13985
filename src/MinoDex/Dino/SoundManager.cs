/*
 * Plays sound effects through AudioSources placed under the active AudioListener. One child object
 * is created on first use. Its first source plays one-shots, and each looping clip gets an extra
 * source on the same object, tracked in sourceList. Each play call mutes when the whole-number
 * part of GameImpl.sfxVolume is 0. PlayOn and PlayOff set every tracked source and store the state
 * in GameImpl.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Dino
{
    public class SoundManager : MonoBehaviour
    {
        /// <summary>
        /// Index 0 is the one-shot source; later entries are looping sources, at most one per clip.
        /// </summary>
        private List<AudioSource> sourceList = new List<AudioSource>();
        GameObject sourceObject;
        /// <summary>
        /// True while a PlaySfx clip is still sounding; a tween lasting the clip's length clears
        /// it.
        /// </summary>
        bool sfxCondition;

        private void CreateMissingSourceObject()
        {
            // Unity's == null is also true after the object is destroyed, for example along with
            // its parent camera, so the object is rebuilt on the next call.
            if (sourceObject == null)
            {
                AudioListener listener = null;

                var listeners = FindObjectsOfType(typeof(AudioListener)) as AudioListener[];
                if (listeners != null)
                {
                    for (var i = 0; i < listeners.Length; i++)
                    {
                        if (listeners[i].enabled)
                        {
                            listener = listeners[i];
                            break;
                        }
                    }
                }

                // With no enabled listener, one is added to the main camera, or else to any
                // camera. With no camera at all, nothing is created and the play calls stay
                // silent.
                if (listener == null)
                {
                    var camera = Camera.main;
                    if (camera == null)
                    {
                        camera = FindObjectOfType(typeof(Camera)) as Camera;
                    }

                    if (camera != null)
                    {
                        listener = camera.gameObject.AddComponent<AudioListener>();
                    }
                }

                if (listener != null)
                {
                    sourceObject = new GameObject("AudioSource");
                    sourceObject.transform.parent = listener.transform;
                    sourceObject.transform.localPosition = Vector3.zero;
                    // The list is rebuilt so that index 0 points at the new one-shot source.
                    sourceList = new List<AudioSource>();
                    sourceList.Add(sourceObject.AddComponent<AudioSource>());
                }
            }
        }

        public void PlayOnce(AudioClip clip, float volume = 1, float pitch = 1)
        {
            CreateMissingSourceObject();
            if (sourceObject != null)
            {
                sourceList[0].pitch = pitch;
                GameImpl gameImpl = FindObjectOfType<GameImpl>();
                if ((int)gameImpl.sfxVolume == 0)
                {
                    volume = 0;
                }
                sourceList[0].PlayOneShot(clip, volume);
            }
        }

        public IEnumerator PlaySfx(AudioClip clip, float volume = 1, float pitch = 1)
        {
            // If another PlaySfx clip is still sounding, this waits a single frame and then plays
            // anyway.
            if (sfxCondition)
            {
                yield return null;
            }
            sfxCondition = true;
            CreateMissingSourceObject();
            if (sourceObject != null)
            {
                sourceList[0].pitch = pitch;
                GameImpl gameImpl = FindObjectOfType<GameImpl>();
                if ((int)gameImpl.sfxVolume == 0)
                {
                    volume = 0;
                }
                sourceList[0].PlayOneShot(clip, volume);
                // The tween is only a timer: it animates nothing and clears the flag after
                // clip.length seconds.
                LeanTween.value(0f, 1f, clip.length).setOnComplete(()=> { sfxCondition = false; });
            }
        }

        public void PlayLoop(AudioClip clip, float volume = 1, float pitch = 1)
        {
            // A clip that is already looping is not started twice.
            foreach (var i in sourceList)
            {
                if (i.clip == clip)
                {
                    return;
                }
            }
            CreateMissingSourceObject();
            if (sourceObject != null)
            {
                // Each loop gets its own source on the shared object, so StopLoop can stop it on
                // its own.
                var source = sourceObject.AddComponent<AudioSource>();
                source.clip = clip;
                source.pitch = pitch;
                GameImpl gameImpl = FindObjectOfType<GameImpl>();
                if ((int)gameImpl.sfxVolume == 0)
                {
                    volume = 0;
                }
                source.volume = volume;
                source.loop = true;
                source.Play();
                sourceList.Add(source);
            }
        }

        public void StopLoop(AudioClip clip)
        {
            for (int i = 0; i < sourceList.Count; i++)
            {
                // The list entry is removed, but the AudioSource component stays on the object.
                if (sourceList[i].clip == clip)
                {
                    sourceList[i].Stop();
                    sourceList.RemoveAt(i);
                }
            }
        }

        public void PlayOff()
        {
            // Source volume also scales PlayOneShot, so this silences one-shots too until PlayOn.
            foreach (var i in sourceList)
            {
                i.volume = 0;
            }
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            gameImpl.SetSfxValume(0);
        }

        public void PlayOn()
        {
            foreach (var i in sourceList)
            {
                i.volume = 1;
            }
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            gameImpl.SetSfxValume(1);
        }

        public bool SoundCondition()
        {
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            if ((int)gameImpl.sfxVolume == 1)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
    }
}
