// Project class (was missing): the music and sound effect player of the old slot rooms (one music track, pooled effects, ducking, fades).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static front of one hidden player object: Play/Stop drive the music track, PlaySFX plays
/// effects on pooled sources (optionally lowering the music while they play), CrossOut fades a
/// source out and then calls back.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public delegate void SongCallBack();

    /// <summary>
    /// PlayerPrefs keys for the clamped music and effect volumes; the Instance getter reads them
    /// back with a default of 1.
    /// </summary>
    private const string PREF_MUSIC_VOLUME = "SoundManager.musicVolume";
    private const string PREF_SFX_VOLUME = "SoundManager.sfxVolume";

    /// <summary>
    /// The single hidden Player, created lazily by Instance, so every static call works with no
    /// scene setup.
    /// </summary>
    private static Player player;

    private static Player Instance
    {
        get
        {
            // Unity's == also treats a destroyed Player as null, so a fresh holder is built in
            // that case; DontDestroyOnLoad keeps it across scene loads.
            if (player == null)
            {
                GameObject holder = new GameObject("SoundManager");
                Object.DontDestroyOnLoad(holder);
                player = holder.AddComponent<Player>();
                player.music = holder.AddComponent<AudioSource>();
                player.musicVolume = PlayerPrefs.GetFloat(PREF_MUSIC_VOLUME, 1f);
                player.sfxVolume = PlayerPrefs.GetFloat(PREF_SFX_VOLUME, 1f);
                player.music.volume = player.musicVolume;
            }

            return player;
        }
    }

    #region Music

    public static void Play(AudioClip clip, bool loop = false, SongCallBack runOnEndFunction = null)
    {
        Player p = Instance;
        // Cancels the previous track's pending end callback first, so it cannot fire while the new
        // clip plays.
        p.StopMusicEndWatch();
        p.music.clip = clip;
        p.music.loop = loop;
        // Uses duckScale so a track started during a ducking effect begins lowered: 0.8 × 0.3
        // gives 0.24.
        p.music.volume = p.musicVolume * p.duckScale;
        // A null clip works as a stop after the clip and loop flag are cleared; no callback is
        // scheduled.
        if (clip == null)
        {
            p.music.Stop();
            return;
        }

        p.music.Play();
        if (runOnEndFunction != null)
        {
            // The callback is timed by clip.length with WaitForSeconds, not by the source
            // stopping, so a looping track still fires it once after its first pass.
            p.WatchMusicEnd(clip.length, runOnEndFunction);
        }
    }

    public static void Stop()
    {
        StopMusic();
    }

    public static void StopMusic()
    {
        Player p = Instance;
        p.StopMusicEndWatch();
        p.music.Stop();
    }

    public static AudioSource GetCurrentAudioSource()
    {
        return Instance.music;
    }

    public static void SetVolumeMusic(float volume)
    {
        Player p = Instance;
        // Clamped before being stored and saved, so 1.5 is kept as 1; the live source gets the
        // ducked level if an effect is ducking.
        p.musicVolume = Mathf.Clamp01(volume);
        p.music.volume = p.musicVolume * p.duckScale;
        PlayerPrefs.SetFloat(PREF_MUSIC_VOLUME, p.musicVolume);
    }

    public static float GetVolumeMusic()
    {
        return Instance.musicVolume;
    }

    #endregion

    #region Sound effects

    public static void SetVolumeSFX(float volume)
    {
        Player p = Instance;
        p.sfxVolume = Mathf.Clamp01(volume);
        PlayerPrefs.SetFloat(PREF_SFX_VOLUME, p.sfxVolume);
        // Sets every pooled source, playing ones included, so an effect started with its own
        // volume or sfxScale loses that level.
        foreach (AudioSource source in p.sfx)
        {
            source.volume = p.sfxVolume;
        }
    }

    public static float GetVolumeSFX()
    {
        return Instance.sfxVolume;
    }

    public static AudioSource PlaySFX(AudioClip clip, bool makeCopy, float delay, SoundDuckingSetting duckingSetting, float setVolume)
    {
        // Forwards setVolume as the volume and a ducked level of 0.3; pitch stays normal, position
        // is the origin and no callback runs.
        return PlaySFX(clip, makeCopy, delay, setVolume, float.MaxValue, default(Vector3), null, duckingSetting, 0.3f, 1f);
    }

    /// <summary>
    /// Plays an effect. volume and pitch of float.MaxValue keep the effect volume and normal pitch;
    /// a ducking setting lowers the music (or every other source) to duckedVolume of its level
    /// until the effect ends, then runOnEndFunction runs.
    /// </summary>
    public static AudioSource PlaySFX(AudioClip clip, bool makeCopy = false, float delay = 0f, float volume = float.MaxValue, float pitch = float.MaxValue, Vector3 location = default(Vector3), SongCallBack runOnEndFunction = null, SoundDuckingSetting duckingProcessType = SoundDuckingSetting.DoNotDuck, float duckedVolume = 0.3f, float sfxScale = 1f)
    {
        // A null clip plays nothing, returns null and never runs the callback, so callers must
        // check the result.
        if (clip == null)
        {
            return null;
        }

        Player p = Instance;
        AudioSource source = p.GetSource(clip, makeCopy);
        source.clip = clip;
        source.loop = false;
        // float.MaxValue means the saved effect volume; any other value is clamped first, then
        // scaled by sfxScale, which is not clamped: 0.8 with a scale of 0.5 gives 0.4.
        source.volume = (volume == float.MaxValue ? p.sfxVolume : Mathf.Clamp01(volume)) * sfxScale;
        source.pitch = pitch == float.MaxValue ? 1f : pitch;
        source.transform.position = location;
        if (delay > 0f)
        {
            source.PlayDelayed(delay);
        }
        else
        {
            source.Play();
        }

        // Waits the clip length divided by the pitch's size, plus the delay: a 2 s clip at pitch 2
        // with 0.5 s delay gives 1.5 s; the 0.01 floor prevents dividing by zero at pitch 0.
        p.StartCoroutine(p.AfterEffect(source, clip.length / Mathf.Max(0.01f, Mathf.Abs(source.pitch)) + delay, duckingProcessType, duckedVolume, runOnEndFunction));
        return source;
    }

    public static void StopSFX()
    {
        foreach (AudioSource source in Instance.sfx)
        {
            source.Stop();
        }

        // Resets the whole duck count so music returns to full at once; the stopped effects'
        // AfterEffect loops still end within about 0.1 s and run their callbacks.
        Instance.Unduck();
    }

    public static void StopSFXObject(AudioSource source)
    {
        if (source != null)
        {
            source.Stop();
        }
    }

    /// <summary>
    /// Fades the source out over duration seconds, then calls back.
    /// </summary>
    public static void CrossOut(float duration, AudioSource source, SongCallBack runOnEndFunction)
    {
        // Without a source the callback runs at once and synchronously, so callers get exactly one
        // call either way.
        if (source == null)
        {
            if (runOnEndFunction != null)
            {
                runOnEndFunction();
            }

            return;
        }

        Instance.StartCoroutine(Instance.FadeOut(duration, source, runOnEndFunction));
    }

    #endregion

    /// <summary>
    /// Component on the hidden holder that owns the music source, effect pool and duck state, and
    /// runs the coroutines the static methods cannot start themselves.
    /// </summary>
    private class Player : MonoBehaviour
    {
        public AudioSource music;
        public float musicVolume = 1f;
        public float sfxVolume = 1f;
        public float duckScale = 1f;
        public readonly List<AudioSource> sfx = new List<AudioSource>();

        /// <summary>
        /// Ducking effects still running; the music is restored only when this reaches zero.
        /// </summary>
        private int duckCount;
        private Coroutine musicEndWatch;

        public AudioSource GetSource(AudioClip clip, bool makeCopy)
        {
            foreach (AudioSource source in sfx)
            {
                // Prefers an idle source: any idle one with makeCopy, otherwise one that last
                // played this clip or has never played.
                if (!source.isPlaying && (makeCopy || source.clip == clip || source.clip == null))
                {
                    return source;
                }
            }

            // Without makeCopy a busy source already on this clip is stopped and reused, so the
            // clip restarts instead of overlapping; its earlier AfterEffect keeps running.
            if (!makeCopy)
            {
                foreach (AudioSource source in sfx)
                {
                    if (source.clip == clip)
                    {
                        source.Stop();
                        return source;
                    }
                }
            }

            // Otherwise the pool grows by a child "SFX" source; sources are never removed.
            GameObject holder = new GameObject("SFX");
            holder.transform.SetParent(transform, false);
            AudioSource created = holder.AddComponent<AudioSource>();
            sfx.Add(created);
            return created;
        }

        public IEnumerator AfterEffect(AudioSource source, float length, SoundDuckingSetting ducking, float duckedVolume, SongCallBack onEnd)
        {
            if (ducking != SoundDuckingSetting.DoNotDuck)
            {
                duckCount++;
                // The latest duck level wins: overlapping ducks at 0.3 then 0.5 leave the music at
                // 0.5 until both end.
                duckScale = Mathf.Clamp01(duckedVolume);
                music.volume = musicVolume * duckScale;
            }

            float timer = 0f;
            // Gives the source at least 0.1 s before an idle source ends the wait; the loop also
            // ends when the length elapses or the source is destroyed.
            while (timer < length && source != null && (source.isPlaying || timer < 0.1f))
            {
                timer += Time.deltaTime;
                yield return null;
            }

            if (ducking != SoundDuckingSetting.DoNotDuck)
            {
                // Never goes below zero, since StopSFX or Unduck may already have reset the count.
                duckCount = Mathf.Max(0, duckCount - 1);
                if (duckCount == 0)
                {
                    Unduck();
                }
            }

            if (onEnd != null)
            {
                onEnd();
            }
        }

        public void Unduck()
        {
            duckCount = 0;
            duckScale = 1f;
            if (music != null)
            {
                music.volume = musicVolume;
            }
        }

        public IEnumerator FadeOut(float duration, AudioSource source, SongCallBack onEnd)
        {
            // The source is never stopped here; the callback runs at the faded level, then the
            // starting volume is put back.
            float start = source.volume;
            float timer = 0f;
            while (timer < duration && source != null)
            {
                timer += Time.deltaTime;
                // Linear: starting at 0.8 with a 2 s duration, the volume is 0.4 after 1 s.
                source.volume = Mathf.Lerp(start, 0f, timer / duration);
                yield return null;
            }

            if (onEnd != null)
            {
                onEnd();
            }

            if (source != null)
            {
                source.volume = start;
            }
        }

        public void WatchMusicEnd(float length, SongCallBack onEnd)
        {
            musicEndWatch = StartCoroutine(MusicEnd(length, onEnd));
        }

        public void StopMusicEndWatch()
        {
            if (musicEndWatch != null)
            {
                StopCoroutine(musicEndWatch);
                musicEndWatch = null;
            }
        }

        private IEnumerator MusicEnd(float length, SongCallBack onEnd)
        {
            yield return new WaitForSeconds(length);
            // Cleared before the callback, so a callback that calls Play can start a new watch
            // without stopping itself.
            musicEndWatch = null;
            onEnd();
        }
    }
}
