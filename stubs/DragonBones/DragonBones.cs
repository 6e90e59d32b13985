// Stand-in for the DragonBones Unity runtime: armature components whose animation states advance over frames and raise START, LOOP_COMPLETE and COMPLETE; nothing is drawn.
// DragonBones' Animation class is named ArmatureAnimation here, so that files importing both DragonBones and UnityEngine keep Animation as Unity's.
// The armature data (art) is missing here: an animation asked for by name that the armature lacks is a blank one lasting no time, which completes at the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DragonBones
{
    public enum AnimationFadeOutMode
    {
        None = 0,
        SameLayer = 1,
        SameGroup = 2,
        SameLayerAndGroup = 3,
        All = 4,
        Single = 5,
    }

    public delegate void ListenerDelegate<T>(string type, T eventObject);

    public class EventObject
    {
        public const string START = "start";
        public const string LOOP_COMPLETE = "loopComplete";
        public const string COMPLETE = "complete";
        public const string FADE_IN = "fadeIn";
        public const string FADE_IN_COMPLETE = "fadeInComplete";
        public const string FADE_OUT = "fadeOut";
        public const string FADE_OUT_COMPLETE = "fadeOutComplete";
        public const string FRAME_EVENT = "frameEvent";
        public const string SOUND_EVENT = "soundEvent";

        public float time;
        public string type;
        public string name;
        public Armature armature;
        public AnimationState animationState;
        public object data;
    }

    public class AnimationData
    {
        public string name;
        public float duration;
        public uint frameCount;
        public uint playTimes = 1;
        public float fadeInTime;
        public uint frameRate = 24;

        public AnimationData() { }

        public AnimationData(string name, float duration, uint playTimes)
        {
            this.name = name;
            this.duration = duration;
            this.playTimes = playTimes;
            frameCount = (uint)Mathf.RoundToInt(duration * frameRate);
        }
    }

    // The armature's animations by name. Reading a name it lacks adds a blank animation of that name (the art is missing).
    public class AnimationDataMap : Dictionary<string, AnimationData>
    {
        public new AnimationData this[string key]
        {
            get
            {
                AnimationData data;
                if (key == null) return null;
                if (!TryGetValue(key, out data))
                {
                    data = new AnimationData(key, 0f, 1);
                    Add(key, data);
                }
                return data;
            }
            set { base[key] = value; }
        }
    }

    public class AnimationState
    {
        public string name;
        public string group;
        public int layer;
        public float timeScale = 1f;
        public float _duration;
        public int playTimes;
        public AnimationData animationData;
        public bool resetToPose = true;

        internal float time;
        internal bool started;
        internal bool stopped;
        internal int completedTimes;
        internal bool playing = true;

        public float currentTime { get { return _duration > 0f ? time - completedTimes * _duration : 0f; } }
        public float totalTime { get { return _duration; } }
        public int currentPlayTimes { get { return completedTimes; } }
        public bool isPlaying { get { return playing && !isCompleted; } }
        public bool isCompleted { get { return playTimes > 0 && completedTimes >= playTimes; } }
        /// <summary>
        /// Always false here, because no fade is modelled; in DragonBones it is true while the
        /// state is still fading in.
        /// </summary>
        public bool isFadeIn { get { return false; } }
        public bool isFadeOut { get { return stopped; } }

        public void Play() { playing = true; }
        public void Stop() { playing = false; }

        /// <summary>
        /// Ends the state at once. fadeOutTime and pausePlayhead are ignored, and no FADE_OUT or
        /// FADE_OUT_COMPLETE event is raised. DragonBones instead fades the state out over
        /// fadeOutTime and raises those events.
        /// </summary>
        public void FadeOut(float fadeOutTime, bool pausePlayhead = true)
        {
            stopped = true;
            playing = false;
        }
    }

    public class ArmatureAnimation
    {
        public float timeScale = 1f;
        readonly Armature armature;
        readonly List<AnimationState> states = new List<AnimationState>();
        readonly AnimationDataMap animationMap = new AnimationDataMap();
        AnimationState lastState;

        internal ArmatureAnimation(Armature armature) { this.armature = armature; }

        public AnimationDataMap animations { get { return animationMap; } }

        public List<string> animationNames { get { return new List<string>(animationMap.Keys); } }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in states)
                {
                    if (s.isPlaying) return true;
                }
                return false;
            }
        }

        public bool isCompleted
        {
            get
            {
                foreach (AnimationState s in states)
                {
                    if (!s.isCompleted) return false;
                }
                return states.Count > 0;
            }
        }

        public string lastAnimationName { get { return lastState == null ? "" : lastState.name; } }
        public AnimationState lastAnimationState { get { return lastState; } }

        public AnimationState Play(string animationName = null, int playTimes = -1)
        {
            if (string.IsNullOrEmpty(animationName))
            {
                if (lastState != null && !lastState.isCompleted)
                {
                    lastState.Play();
                    return lastState;
                }
                if (lastState == null) return null;
                animationName = lastState.name;
            }
            return Start(animationName, playTimes, 0, null, AnimationFadeOutMode.All, 0f);
        }

        /// <summary>
        /// fadeInTime is ignored, so the state starts at full weight with no FADE_IN or
        /// FADE_IN_COMPLETE event. DragonBones blends it in over fadeInTime, or over the
        /// animation's own fade-in time when fadeInTime is negative.
        /// </summary>
        public AnimationState FadeIn(string animationName, float fadeInTime = -1f, int playTimes = -1, int layer = 0, string group = null, AnimationFadeOutMode fadeOutMode = AnimationFadeOutMode.SameLayerAndGroup)
        {
            return Start(animationName, playTimes, layer, group, fadeOutMode, 0f);
        }

        public AnimationState GotoAndPlayByTime(string animationName, float time = 0f, int playTimes = -1)
        {
            return Start(animationName, playTimes, 0, null, AnimationFadeOutMode.All, time);
        }

        public AnimationState GotoAndPlayByFrame(string animationName, uint frame = 0, int playTimes = -1)
        {
            AnimationData data = animationMap[animationName];
            float t = data == null || data.frameRate == 0 ? 0f : (float)frame / data.frameRate;
            return Start(animationName, playTimes, 0, null, AnimationFadeOutMode.All, t);
        }

        public AnimationState GotoAndPlayByProgress(string animationName, float progress = 0f, int playTimes = -1)
        {
            AnimationData data = animationMap[animationName];
            return Start(animationName, playTimes, 0, null, AnimationFadeOutMode.All, data == null ? 0f : data.duration * Mathf.Clamp01(progress));
        }

        public AnimationState GotoAndStopByTime(string animationName, float time = 0f)
        {
            AnimationState s = GotoAndPlayByTime(animationName, time, 1);
            if (s != null) s.Stop();
            return s;
        }

        public AnimationState GotoAndStopByFrame(string animationName, uint frame = 0)
        {
            AnimationState s = GotoAndPlayByFrame(animationName, frame, 1);
            if (s != null) s.Stop();
            return s;
        }

        public AnimationState GotoAndStopByProgress(string animationName, float progress = 0f)
        {
            AnimationState s = GotoAndPlayByProgress(animationName, progress, 1);
            if (s != null) s.Stop();
            return s;
        }

        public void Stop(string animationName = null)
        {
            foreach (AnimationState s in states)
            {
                if (animationName == null || s.name == animationName) s.Stop();
            }
        }

        public void Reset()
        {
            states.Clear();
            lastState = null;
        }

        public AnimationState GetState(string animationName, int layer = -1)
        {
            for (int i = states.Count - 1; i >= 0; i--)
            {
                if (states[i].name == animationName && (layer < 0 || states[i].layer == layer)) return states[i];
            }
            return null;
        }

        public bool HasAnimation(string animationName) { return animationName != null && animationMap.ContainsKey(animationName); }

        AnimationState Start(string animationName, int playTimes, int layer, string group, AnimationFadeOutMode fadeOutMode, float time)
        {
            if (animationName == null) return null;
            AnimationData data = animationMap[animationName];
            // The states that a mode selects are dropped from the list at once rather than faded
            // out as in DragonBones. GetState then no longer finds them and they raise no further
            // events. With None, every earlier state is kept and they all advance together.
            switch (fadeOutMode)
            {
                case AnimationFadeOutMode.SameLayer: states.RemoveAll(s => s.layer == layer); break;
                case AnimationFadeOutMode.SameGroup: states.RemoveAll(s => s.group == group); break;
                case AnimationFadeOutMode.SameLayerAndGroup: states.RemoveAll(s => s.layer == layer && s.group == group); break;
                case AnimationFadeOutMode.All: states.Clear(); break;
                case AnimationFadeOutMode.Single: states.RemoveAll(s => s.name == animationName); break;
            }
            AnimationState state = new AnimationState();
            state.name = animationName;
            state.group = group;
            state.layer = layer;
            state.animationData = data;
            state._duration = data.duration;
            state.playTimes = playTimes < 0 ? (int)data.playTimes : playTimes;
            state.time = Mathf.Max(0f, time);
            states.Add(state);
            lastState = state;
            return state;
        }

        // One frame: advances the playing states and raises their events.
        internal void AdvanceTime(float passedTime)
        {
            if (states.Count == 0) return;
            AnimationState[] current = states.ToArray();
            foreach (AnimationState s in current)
            {
                if (!states.Contains(s) || !s.playing || s.isCompleted) continue;
                if (!s.started)
                {
                    s.started = true;
                    armature.Dispatch(EventObject.START, s);
                    if (!states.Contains(s) || !s.playing) continue;
                }
                s.time += passedTime * timeScale * s.timeScale;
                if (s._duration <= 0f)
                {
                    // A blank animation: one play completes at once; an endless one just stays.
                    if (s.playTimes == 0) continue;
                    s.completedTimes = s.playTimes;
                    armature.Dispatch(EventObject.LOOP_COMPLETE, s);
                    armature.Dispatch(EventObject.COMPLETE, s);
                    continue;
                }
                // Only START, LOOP_COMPLETE and COMPLETE are raised. The frame and sound events
                // that DragonBones raises from an animation's timeline never occur here.
                while (s.time >= (s.completedTimes + 1) * s._duration && !s.isCompleted && states.Contains(s))
                {
                    s.completedTimes++;
                    armature.Dispatch(EventObject.LOOP_COMPLETE, s);
                    if (s.isCompleted) armature.Dispatch(EventObject.COMPLETE, s);
                }
            }
        }
    }

    public class Armature
    {
        public string name;
        public readonly ArmatureAnimation animation;
        internal UnityArmatureComponent proxy;

        public Armature() { animation = new ArmatureAnimation(this); }

        public UnityArmatureComponent display { get { return proxy; } }

        public void AdvanceTime(float passedTime) { animation.AdvanceTime(passedTime); }

        internal void Dispatch(string type, AnimationState state)
        {
            if (proxy == null) return;
            EventObject e = new EventObject();
            e.type = type;
            e.name = state.name;
            e.armature = this;
            e.animationState = state;
            proxy.DispatchDBEvent(type, e);
        }
    }

    public class UnityDragonBonesData : ScriptableObject
    {
        public string dataName;
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        [SerializeField] UnityDragonBonesData _unityData;

        public UnityDragonBonesData unityData
        {
            get
            {
                if (_unityData == null) _unityData = ScriptableObject.CreateInstance<UnityDragonBonesData>();
                return _unityData;
            }
            set { _unityData = value; }
        }

        public string armatureName;
        public string animationName;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool isUGUI;

        Armature _armature;
        readonly Dictionary<string, List<ListenerDelegate<EventObject>>> listeners = new Dictionary<string, List<ListenerDelegate<EventObject>>>();

        public Armature armature
        {
            get
            {
                if (_armature == null)
                {
                    _armature = new Armature();
                    _armature.name = armatureName;
                    _armature.proxy = this;
                }
                return _armature;
            }
        }

        public ArmatureAnimation animation { get { return armature.animation; } }

        void Start()
        {
            if (!string.IsNullOrEmpty(animationName) && animation.lastAnimationState == null) animation.Play(animationName);
        }

        void Update()
        {
            if (_armature != null) _armature.AdvanceTime(Time.deltaTime);
        }

        public bool HasDBEventListener(string type) { return listeners.ContainsKey(type) && listeners[type].Count > 0; }

        public void AddDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            List<ListenerDelegate<EventObject>> list;
            if (!listeners.TryGetValue(type, out list))
            {
                list = new List<ListenerDelegate<EventObject>>();
                listeners[type] = list;
            }
            list.Add(listener);
        }

        public void RemoveDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            List<ListenerDelegate<EventObject>> list;
            if (listeners.TryGetValue(type, out list)) list.Remove(listener);
        }

        public void DispatchDBEvent(string type, EventObject eventObject)
        {
            List<ListenerDelegate<EventObject>> list;
            if (!listeners.TryGetValue(type, out list)) return;
            foreach (ListenerDelegate<EventObject> l in list.ToArray()) l(type, eventObject);
        }

        /// <summary>
        /// Only drops the armature, so the next read of armature builds a new, empty one;
        /// disposeProxy is ignored. DragonBones' Dispose also disposes the armature and, with
        /// disposeProxy, destroys the component's GameObject.
        /// </summary>
        public void Dispose(bool disposeProxy = true)
        {
            _armature = null;
        }
    }

    // A uGUI graphic that shows one armature slot; holds its texture, nothing is drawn.
    public class UnityUGUIDisplay : MaskableGraphic
    {
        public Texture texture;

        public override Texture mainTexture { get { return texture; } }
    }

    public class UnityFactory
    {
        static UnityFactory _factory;

        public static UnityFactory factory
        {
            get
            {
                if (_factory == null) _factory = new UnityFactory();
                return _factory;
            }
        }

        readonly Dictionary<string, UnityDragonBonesData> data = new Dictionary<string, UnityDragonBonesData>();

        public void Clear(bool disposeData = true)
        {
            data.Clear();
        }
    }
}
