// Stand-in for the Unity engine: AudioSource, AudioListener and the audio mixer types; nothing is heard, a source counts as playing until its clip's length has elapsed.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's audio types without any sound: an AudioSource works out its play position
    /// from a start time on the unscaled clock and the pitch, and mixers keep floats, groups and
    /// snapshots in plain in-memory collections.
    /// </summary>
    public enum AudioType
    {
        UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24
    }

    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum AudioVelocityUpdateMode { Auto = 0, Fixed = 1, Dynamic = 2 }
    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }
    public enum AudioSourceCurveType { CustomRolloff = 0, SpatialBlend = 1, ReverbZoneMix = 2, Spread = 3 }

    public sealed class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private float m_Pitch = 1f;
        private float m_Volume = 1f;
        private bool m_Started;
        private bool m_Paused;
        private float m_StartClock;
        private float m_PausedPosition;
        private float m_OneShotEnd = -1f;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = Mathf.Clamp(value, -3f, 3f); } }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool spatialize { get; set; }
        public bool spatializePostEffects { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
        public bool isVirtual { get { return false; } }

        private static float Clock { get { return Time.unscaledTime; } }
        private float ClipLength { get { return m_Clip != null ? m_Clip.length : 0f; } }

        // Seconds of the clip played since Play, following pitch.
        private float Position
        {
            get
            {
                if (!m_Started) return 0f;
                if (m_Paused) return m_PausedPosition;
                return (Clock - m_StartClock) * Mathf.Abs(m_Pitch);
            }
        }

        public bool isPlaying
        {
            get
            {
                if (m_OneShotEnd >= 0f && Clock < m_OneShotEnd && !AudioListener.pause) return true;
                if (!m_Started || m_Paused) return false;
                float pos = Position;
                if (pos < 0f) return true;
                if (loop) return true;
                if (pos < ClipLength) return true;
                m_Started = false;
                return false;
            }
        }

        public float time
        {
            get
            {
                float pos = Position;
                if (pos <= 0f) return 0f;
                float len = ClipLength;
                if (len <= 0f) return 0f;
                return loop ? pos % len : Mathf.Min(pos, len);
            }
            set
            {
                if (m_Paused) m_PausedPosition = value;
                else if (m_Started) m_StartClock = Clock - value / Mathf.Max(0.0001f, Mathf.Abs(m_Pitch));
                else m_PausedPosition = value;
            }
        }

        public int timeSamples
        {
            get { return m_Clip != null ? (int)(time * m_Clip.frequency) : 0; }
            set { if (m_Clip != null && m_Clip.frequency > 0) time = (float)value / m_Clip.frequency; }
        }

        public void Play()
        {
            m_Started = true;
            m_Paused = false;
            m_StartClock = Clock;
        }

        public void Play(ulong delay) { PlayDelayed(delay / 44100f); }

        public void PlayDelayed(float delay)
        {
            m_Started = true;
            m_Paused = false;
            m_StartClock = Clock + Mathf.Max(0f, delay);
        }

        public void PlayScheduled(double time)
        {
            float delay = (float)(time - AudioSettings.dspTime);
            PlayDelayed(delay);
        }

        public void SetScheduledStartTime(double time) { PlayScheduled(time); }
        /// <summary>
        /// Empty here, so a scheduled end never stops the source, unlike Unity.
        /// </summary>
        public void SetScheduledEndTime(double time) { }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        /// <summary>
        /// Here volumeScale is ignored and no sound plays; only the latest one-shot end time is
        /// kept, which keeps isPlaying true until that time passes.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            float end = Clock + clip.length / Mathf.Max(0.0001f, Mathf.Abs(m_Pitch));
            if (end > m_OneShotEnd) m_OneShotEnd = end;
        }

        public void Stop()
        {
            m_Started = false;
            m_Paused = false;
            m_OneShotEnd = -1f;
        }

        public void Stop(bool stopOneShots)
        {
            m_Started = false;
            m_Paused = false;
            if (stopOneShots) m_OneShotEnd = -1f;
        }

        public void Pause()
        {
            if (!m_Started || m_Paused) return;
            m_PausedPosition = Position;
            m_Paused = true;
        }

        public void UnPause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_StartClock = Clock - m_PausedPosition / Mathf.Max(0.0001f, Mathf.Abs(m_Pitch));
        }

        private void Awake()
        {
            if (playOnAwake && m_Clip != null && enabled) Play();
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.spatialBlend = 1f;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip != null ? clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale) : 0f);
        }

        /// <summary>
        /// Always fills zeros here, where Unity returns the samples currently being output.
        /// </summary>
        public void GetOutputData(float[] samples, int channel) { System.Array.Clear(samples, 0, samples.Length); }
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { System.Array.Clear(samples, 0, samples.Length); }
        /// <summary>
        /// Curves set here are not kept, so GetCustomCurve returns a new empty curve on each call,
        /// where Unity returns the curve that was set.
        /// </summary>
        public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve) { }
        public AnimationCurve GetCustomCurve(AudioSourceCurveType type) { return new AnimationCurve(); }
    }

    public sealed class AudioListener : Behaviour
    {
        private static float s_Volume = 1f;

        public static float volume { get { return s_Volume; } set { s_Volume = Mathf.Clamp01(value); } }
        public static bool pause { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }

        public static void GetOutputData(float[] samples, int channel) { System.Array.Clear(samples, 0, samples.Length); }
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) { System.Array.Clear(samples, 0, samples.Length); }
    }

    public enum AudioSpeakerMode { Mono = 1, Stereo = 2, Quad = 3, Surround = 4, Mode5point1 = 5, Mode7point1 = 6, Prologic = 7 }

    public sealed class AudioSettings
    {
        private static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();

        public static double dspTime { get { return s_Clock.Elapsed.TotalSeconds; } }
        /// <summary>
        /// Always 48000 here, whatever the output device, and the setter ignores its value.
        /// </summary>
        public static int outputSampleRate { get { return 48000; } set { } }
        public static AudioSpeakerMode speakerMode { get; set; } = AudioSpeakerMode.Stereo;
        public static AudioSpeakerMode driverCapabilities { get { return AudioSpeakerMode.Stereo; } }
    }
}

namespace UnityEngine.Audio
{
    public enum AudioMixerUpdateMode { Normal = 0, UnscaledTime = 1 }

    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly List<AudioMixerGroup> m_Groups = new List<AudioMixerGroup>();
        private readonly List<AudioMixerSnapshot> m_Snapshots = new List<AudioMixerSnapshot>();

        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerUpdateMode updateMode { get; set; }
        internal AudioMixerSnapshot currentSnapshot { get; set; }

        /// <summary>
        /// Any name is stored and true is returned, where Unity returns false for a name that is
        /// not an exposed parameter.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            m_Floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_Floats.TryGetValue(name, out value);
        }

        public bool ClearFloat(string name) { return m_Floats.Remove(name); }

        // The mixer asset is not here: a group or snapshot asked for by name is made on first request.
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            List<AudioMixerGroup> found = new List<AudioMixerGroup>();
            for (int i = 0; i < m_Groups.Count; i++)
                if (string.IsNullOrEmpty(subPath) || m_Groups[i].name.Contains(subPath)) found.Add(m_Groups[i]);
            if (found.Count == 0 && !string.IsNullOrEmpty(subPath))
            {
                AudioMixerGroup g = new AudioMixerGroup(this, subPath);
                m_Groups.Add(g);
                found.Add(g);
            }
            return found.ToArray();
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            for (int i = 0; i < m_Snapshots.Count; i++)
                if (m_Snapshots[i].name == name) return m_Snapshots[i];
            AudioMixerSnapshot s = new AudioMixerSnapshot(this, name);
            m_Snapshots.Add(s);
            return s;
        }

        /// <summary>
        /// Switches at once to the snapshot with the highest weight and ignores timeToReach, where
        /// Unity blends the snapshots over that time; a null weights array always picks the first
        /// snapshot.
        /// </summary>
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            if (snapshots == null || snapshots.Length == 0) return;
            int best = 0;
            for (int i = 1; i < snapshots.Length && weights != null && i < weights.Length; i++)
                if (weights[i] > weights[best]) best = i;
            currentSnapshot = snapshots[best];
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixerGroup() { }
        internal AudioMixerGroup(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }
        public AudioMixer audioMixer { get; private set; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixerSnapshot() { }
        internal AudioMixerSnapshot(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }
        public AudioMixer audioMixer { get; private set; }
        /// <summary>
        /// Takes effect at once and ignores timeToReach, where Unity transitions over that time.
        /// </summary>
        public void TransitionTo(float timeToReach) { if (audioMixer != null) audioMixer.currentSnapshot = this; }
    }
}
