// Stand-in for the Unity engine: legacy Animation and AnimationState; states keep their clip, speed and time, which advances with game time while playing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }
    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

    public class TrackedReference
    {
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public static implicit operator bool(TrackedReference exists) { return !ReferenceEquals(exists, null); }
    }

    public sealed class AnimationState : TrackedReference
    {
        private float m_Time;
        private float m_LastClock = -1f;
        private bool m_Enabled;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
            wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; } = 1f;
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public int clipCount { get { return 1; } }

        public bool enabled
        {
            get { Advance(); return m_Enabled; }
            set { Advance(); m_Enabled = value; }
        }

        public float time
        {
            get { Advance(); return m_Time; }
            set { Advance(); m_Time = value; }
        }

        public float normalizedTime
        {
            get { float len = length; return len > 0f ? time / len : 0f; }
            set { time = value * length; }
        }

        private bool Loops { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever; } }

        // Moves time on by the game time since last asked; a non-looping state stops at its end.
        internal void Advance()
        {
            float now = Time.time;
            if (m_LastClock < 0f) m_LastClock = now;
            float dt = now - m_LastClock;
            m_LastClock = now;
            if (!m_Enabled || dt <= 0f) return;
            m_Time += dt * speed;
            if (!Loops && length >= 0f && m_Time >= length)
            {
                m_Time = 0f;
                m_Enabled = false;
            }
        }

        internal bool Playing
        {
            get { Advance(); return m_Enabled; }
        }

        public void AddMixingTransform(Transform mix) { }
        public void AddMixingTransform(Transform mix, bool recursive) { }
        public void RemoveMixingTransform(Transform mix) { }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> m_States = new List<AnimationState>();
        private AnimationClip m_Clip;

        public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; if (value != null && GetState(value.name) == null) AddClip(value, value.name); } }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public Bounds localBounds { get; set; }

        public AnimationState this[string name] { get { return GetState(name); } }

        private AnimationState GetState(string name)
        {
            for (int i = 0; i < m_States.Count; i++)
                if (m_States[i].name == name) return m_States[i];
            return null;
        }

        public bool isPlaying
        {
            get
            {
                for (int i = 0; i < m_States.Count; i++)
                    if (m_States[i].Playing) return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = GetState(name);
            return s != null && s.Playing;
        }

        public int GetClipCount() { return m_States.Count; }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = GetState(name);
            return s != null ? s.clip : null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = GetState(newName);
            if (s != null) m_States.Remove(s);
            AnimationState state = new AnimationState(clip, newName);
            if (state.wrapMode == WrapMode.Default) state.wrapMode = wrapMode;
            m_States.Add(state);
        }

        /// <summary>
        /// Frame range and loop-frame arguments are ignored in this stub, so the whole clip is
        /// added, whereas Unity builds a clip from just those frames.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }

        public void RemoveClip(AnimationClip clip) { m_States.RemoveAll(s => s.clip == clip); }
        public void RemoveClip(string clipName) { m_States.RemoveAll(s => s.name == clipName); }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode)
        {
            if (m_Clip != null) return Play(m_Clip.name, mode);
            if (m_States.Count > 0) return Play(m_States[0].name, mode);
            return false;
        }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = GetState(animation);
            if (s == null) return false;
            for (int i = 0; i < m_States.Count; i++)
                if (m_States[i] != s && (mode == PlayMode.StopAll || m_States[i].layer == s.layer)) m_States[i].enabled = false;
            if (!s.enabled) s.time = 0f;
            s.enabled = true;
            s.weight = 1f;
            return true;
        }

        /// <summary>
        /// Fade length is ignored in this stub, so the state plays at full weight at once, while
        /// Unity fades it in over the given time.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
        /// <summary>
        /// Weight jumps straight to targetWeight here, while Unity moves it there over fadeLength.
        /// </summary>
        public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
        {
            AnimationState s = GetState(animation);
            if (s == null) return;
            s.enabled = true;
            s.weight = targetWeight;
        }

        /// <summary>
        /// The queue mode is ignored in this stub, so the state plays at once instead of waiting
        /// for the others to finish as in Unity.
        /// </summary>
        public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
        {
            Play(animation, mode);
            return GetState(animation);
        }

        public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
        {
            return PlayQueued(animation, queue, mode);
        }

        public void Stop()
        {
            for (int i = 0; i < m_States.Count; i++)
            {
                m_States[i].enabled = false;
                m_States[i].time = 0f;
            }
        }

        public void Stop(string name)
        {
            AnimationState s = GetState(name);
            if (s == null) return;
            s.enabled = false;
            s.time = 0f;
        }

        public void Rewind()
        {
            for (int i = 0; i < m_States.Count; i++) m_States[i].time = 0f;
        }

        public void Rewind(string name)
        {
            AnimationState s = GetState(name);
            if (s != null) s.time = 0f;
        }

        private void Start()
        {
            if (playAutomatically && m_Clip != null) Play();
        }

        /// <summary>
        /// Does nothing in this stub, while Unity samples the current states onto the object.
        /// </summary>
        public void Sample() { }
        public void SyncLayer(int layer) { }

        public IEnumerator GetEnumerator() { return new List<AnimationState>(m_States).GetEnumerator(); }
    }
}
