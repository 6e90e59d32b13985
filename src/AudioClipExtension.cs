// Project class (was missing): plays an AudioClip as a one-off sound effect, ducking other sounds as asked.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a clip once as a sound effect and optionally lowers other playing sounds while it runs.
/// PlaySfx hands the clip to one lazily created player that survives scene loads. The player reuses
/// an idle AudioSource from its pool or adds a new one. A coroutine then lowers the chosen sources,
/// waits for the clip's length, restores their volumes and runs the callback.
/// </summary>
public static class AudioClipExtension
{
    /// <summary>
    /// Volume that ducked sources are lowered to, as a share of their own volume.
    /// </summary>
    public const float DuckedVolumeScale = 0.3f;

    /// <summary>
    /// Plays clip once on a pooled AudioSource and returns that source (null for a null clip).
    /// OnlyDuckMusic lowers the looping sources, DuckAll every other playing source, until the
    /// clip ends; then onFinished runs.
    /// </summary>
    public static AudioSource PlaySfx(this AudioClip clip, Action onFinished = null, SoundDuckingSetting duckingSetting = SoundDuckingSetting.DoNotDuck)
    {
        // With a null clip the callback runs at once and synchronously, and no player object is
        // created.
        if (clip == null)
        {
            if (onFinished != null)
            {
                onFinished();
            }

            return null;
        }

        return SfxPlayer.Instance.Play(clip, onFinished, duckingSetting);
    }

    private class SfxPlayer : MonoBehaviour
    {
        private static SfxPlayer instance;
        private readonly List<AudioSource> sources = new List<AudioSource>();

        public static SfxPlayer Instance
        {
            get
            {
                // Unity's overloaded == is also true once the holder has been destroyed, so a
                // fresh holder is built then.
                if (instance == null)
                {
                    GameObject holder = new GameObject("AudioClipExtension");
                    DontDestroyOnLoad(holder);
                    instance = holder.AddComponent<SfxPlayer>();
                }

                return instance;
            }
        }

        public AudioSource Play(AudioClip clip, Action onFinished, SoundDuckingSetting duckingSetting)
        {
            AudioSource source = null;

            // Takes the first idle source: with three sources where only the second is silent, the
            // second is reused.
            for (int i = 0; i < sources.Count; i++)
            {
                if (!sources[i].isPlaying)
                {
                    source = sources[i];
                    break;
                }
            }

            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
                source.playOnAwake = false;
                sources.Add(source);
            }

            source.clip = clip;
            source.loop = false;
            // Every effect starts at full volume, whatever a reused source held before.
            source.volume = 1f;
            source.Play();

            // The wait is timed from clip.length, not from the source's own playing state.
            StartCoroutine(Duck(source, clip.length, duckingSetting, onFinished));

            return source;
        }

        private IEnumerator Duck(AudioSource playing, float duration, SoundDuckingSetting duckingSetting, Action onFinished)
        {
            Dictionary<AudioSource, float> ducked = new Dictionary<AudioSource, float>();

            if (duckingSetting != SoundDuckingSetting.DoNotDuck)
            {
                AudioSource[] all = FindObjectsOfType<AudioSource>();

                for (int i = 0; i < all.Length; i++)
                {
                    AudioSource other = all[i];

                    // Pool sources are excluded, so overlapping effects never duck one another.
                    if (other == playing || !other.isPlaying || sources.Contains(other))
                    {
                        continue;
                    }

                    // Any setting other than DoNotDuck and DuckAll lowers looping sources only; a
                    // volume of 0.8 becomes 0.24 and is later put back to 0.8.
                    if (duckingSetting == SoundDuckingSetting.DuckAll || other.loop)
                    {
                        ducked[other] = other.volume;
                        other.volume *= DuckedVolumeScale;
                    }
                }
            }

            yield return new WaitForSeconds(duration);

            foreach (KeyValuePair<AudioSource, float> entry in ducked)
            {
                // A ducked source may have been destroyed during the wait, so it is skipped.
                if (entry.Key != null)
                {
                    entry.Key.volume = entry.Value;
                }
            }

            if (onFinished != null)
            {
                onFinished();
            }
        }
    }
}
