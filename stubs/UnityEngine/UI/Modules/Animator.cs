// Stand-in for the Unity engine: Animator and its controller, state and parameter types; it keeps parameters and the played state, whose normalized time advances with game time (a state lasts its clip's length, or one second).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimatorRecorderMode { Offline, Playback, Record }

    public class AnimationEvent
    {
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
        public string functionName = "";
        public float time;
        public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;

        public AnimationEvent() { }
    }

    public class Motion : Object
    {
        public bool isLooping { get; protected set; }
    }

    public sealed class AnimationClip : Motion
    {
        private readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        private float m_Length = 1f;

        public AnimationClip() { }

        public float length { get { return m_Length; } set { m_Length = value; } }
        public float frameRate { get; set; } = 60f;
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
        public Bounds localBounds { get; set; }
        /// <summary>
        /// Always false in this stub, while Unity gives true for a clip without curves.
        /// </summary>
        public bool empty { get { return false; } }
        public bool humanMotion { get { return false; } }
        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events.Clear(); if (value != null) m_Events.AddRange(value); }
        }

        public void AddEvent(AnimationEvent evt) { if (evt != null) m_Events.Add(evt); }
        /// <summary>
        /// Does nothing in this stub, while Unity poses the object at the given time.
        /// </summary>
        public void SampleAnimation(GameObject go, float time) { }
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            // The curve itself is not kept in this stub. Only the clip length grows to the time of
            // the curve's last key, whereas Unity stores the curve and animates the property with
            // it.
            if (curve != null && curve.length > 0) m_Length = Mathf.Max(m_Length, curve[curve.length - 1].time);
        }
        public void ClearCurves() { }
        public void EnsureQuaternionContinuity() { }
    }

    public class RuntimeAnimatorController : Object
    {
        private AnimationClip[] m_Clips = new AnimationClip[0];

        public virtual AnimationClip[] animationClips { get { return m_Clips; } set { m_Clips = value ?? new AnimationClip[0]; } }

        internal AnimationClip FindClip(string name)
        {
            AnimationClip[] clips = animationClips;
            for (int i = 0; i < clips.Length; i++)
                if (clips[i] != null && clips[i].name == name) return clips[i];
            return null;
        }

        internal AnimationClip FindClip(int hash)
        {
            AnimationClip[] clips = animationClips;
            for (int i = 0; i < clips.Length; i++)
                if (clips[i] != null && Animator.StringToHash(clips[i].name) == hash) return clips[i];
            return null;
        }

        // The controller asset's state machine (base layer) is not here; the player's scene setup may describe the
        // states a job needs: their clips, the state each one moves to when it ends, parameter transitions, and
        // state behaviours. A transition whose 'from' is null leaves any state.
        public sealed class State
        {
            public string name;
            public AnimationClip clip;
            public string next;
            public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        }

        public sealed class Transition
        {
            public string from;
            public string to;
            public string trigger;
            public string boolName;
            public bool boolValue = true;
        }

        public string defaultState;
        public readonly List<State> states = new List<State>();
        public readonly List<Transition> transitions = new List<Transition>();

        public State AddState(string name, AnimationClip clip = null, string next = null)
        {
            State st = new State { name = name, clip = clip, next = next };
            states.Add(st);
            if (defaultState == null) defaultState = name;
            return st;
        }

        public Transition AddTransition(string from, string to, string trigger = null, string boolName = null, bool boolValue = true)
        {
            Transition t = new Transition { from = from, to = to, trigger = trigger, boolName = boolName, boolValue = boolValue };
            transitions.Add(t);
            return t;
        }

        internal State FindState(string name)
        {
            for (int i = 0; i < states.Count; i++)
                if (states[i].name == name) return states[i];
            return null;
        }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private RuntimeAnimatorController m_Controller;
        private readonly Dictionary<string, AnimationClip> m_Overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { m_Controller = controller; }

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
        public int overridesCount { get { return m_Controller != null ? m_Controller.animationClips.Length : 0; } }

        public AnimationClip this[string name]
        {
            get
            {
                AnimationClip c;
                if (m_Overrides.TryGetValue(name, out c)) return c;
                return m_Controller != null ? m_Controller.FindClip(name) : null;
            }
            set { m_Overrides[name] = value; }
        }

        public AnimationClip this[AnimationClip clip]
        {
            get { return clip == null ? null : this[clip.name]; }
            set { if (clip != null) m_Overrides[clip.name] = value; }
        }

        public override AnimationClip[] animationClips
        {
            get
            {
                if (m_Controller == null) return new AnimationClip[0];
                AnimationClip[] original = m_Controller.animationClips;
                AnimationClip[] result = new AnimationClip[original.Length];
                for (int i = 0; i < original.Length; i++)
                {
                    AnimationClip o;
                    result[i] = original[i] != null && m_Overrides.TryGetValue(original[i].name, out o) && o != null ? o : original[i];
                }
                return result;
            }
        }

        public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            overrides.Clear();
            if (m_Controller == null) return;
            foreach (AnimationClip c in m_Controller.animationClips)
            {
                AnimationClip o;
                m_Overrides.TryGetValue(c != null ? c.name : "", out o);
                overrides.Add(new KeyValuePair<AnimationClip, AnimationClip>(c, o));
            }
        }

        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            foreach (KeyValuePair<AnimationClip, AnimationClip> kv in overrides)
                if (kv.Key != null) m_Overrides[kv.Key.name] = kv.Value;
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal int m_FullPath;
        internal int m_Name_Hash;
        internal int m_Tag;
        internal float m_NormalizedTime;
        internal float m_Length;
        internal float m_Speed;
        internal bool m_Loop;

        public bool IsName(string name)
        {
            if (string.IsNullOrEmpty(name) || m_Name == null) return false;
            int hash = Animator.StringToHash(name);
            return hash == m_FullPath || hash == m_Name_Hash || name == m_Name;
        }

        public int fullPathHash { get { return m_FullPath; } }
        public int nameHash { get { return m_FullPath; } }
        public int shortNameHash { get { return m_Name_Hash; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        /// <summary>
        /// Fixed at 1 in this stub, and m_Speed is always filled with 1 as well, while Unity
        /// reports the state's speed and its multiplier.
        /// </summary>
        public float speedMultiplier { get { return 1f; } }
        public int tagHash { get { return m_Tag; } }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }
        public bool loop { get { return m_Loop; } }
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip m_Clip;
        internal float m_Weight;

        public AnimationClip clip { get { return m_Clip; } }
        public float weight { get { return m_Weight; } }
    }

    /// <summary>
    /// Every member gives zero or false because this stub never blends a transition, while Unity
    /// fills these during a transition.
    /// </summary>
    public struct AnimatorTransitionInfo
    {
        public int fullPathHash { get { return 0; } }
        public int nameHash { get { return 0; } }
        public int userNameHash { get { return 0; } }
        public float normalizedTime { get { return 0f; } }
        public bool anyState { get { return false; } }
        public bool IsName(string name) { return false; }
        public bool IsUserName(string name) { return false; }
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; } = "";
        public int nameHash { get { return Animator.StringToHash(name); } }
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
    }

    public class Animator : Behaviour
    {
        private sealed class LayerState
        {
            public string name;
            public int hash;
            public float elapsed;
            public float length = 1f;
            public AnimationClip clip;
            public float weight;
        }

        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        private readonly HashSet<int> m_Triggers = new HashSet<int>();
        private readonly Dictionary<int, string> m_ParamNames = new Dictionary<int, string>();
        private readonly Dictionary<int, AnimatorControllerParameterType> m_ParamTypes = new Dictionary<int, AnimatorControllerParameterType>();
        private readonly List<LayerState> m_Layers = new List<LayerState>();
        private readonly List<StateMachineBehaviour> m_Behaviours = new List<StateMachineBehaviour>();
        private RuntimeAnimatorController m_Controller;
        private float m_LastClock = -1f;

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool logWarnings { get; set; } = true;
        public bool fireEvents { get; set; } = true;
        public bool stabilizeFeet { get; set; }
        public bool hasBoundPlayables { get { return m_Controller != null; } }
        public bool isInitialized { get { return m_Controller != null; } }
        /// <summary>
        /// isHuman, hasRootMotion and the root deltas and velocity below are fixed values in this
        /// stub, while Unity derives them from the avatar and root motion.
        /// </summary>
        public bool isHuman { get { return false; } }
        public bool hasRootMotion { get { return false; } }
        public bool isOptimizable { get { return false; } }
        public Avatar avatar { get; set; }
        public float playbackTime { get; set; }
        /// <summary>
        /// Always Offline in this stub, since recording and playback calls do nothing.
        /// </summary>
        public AnimatorRecorderMode recorderMode { get { return AnimatorRecorderMode.Offline; } }
        public Vector3 deltaPosition { get { return Vector3.zero; } }
        public Quaternion deltaRotation { get { return Quaternion.identity; } }
        public Vector3 velocity { get { return Vector3.zero; } }
        public Vector3 rootPosition { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rootRotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public float humanScale { get { return 1f; } }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                m_Layers.Clear();
            }
        }

        public int layerCount { get { return Math.Max(1, m_Layers.Count); } }
        public int parameterCount { get { return m_ParamNames.Count; } }

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                List<AnimatorControllerParameter> list = new List<AnimatorControllerParameter>();
                foreach (KeyValuePair<int, string> kv in m_ParamNames)
                {
                    AnimatorControllerParameter p = new AnimatorControllerParameter();
                    p.name = kv.Value;
                    p.type = m_ParamTypes[kv.Key];
                    float f; int n; bool b;
                    if (m_Floats.TryGetValue(kv.Key, out f)) p.defaultFloat = f;
                    if (m_Ints.TryGetValue(kv.Key, out n)) p.defaultInt = n;
                    if (m_Bools.TryGetValue(kv.Key, out b)) p.defaultBool = b;
                    list.Add(p);
                }
                return list.ToArray();
            }
        }

        public AnimatorControllerParameter GetParameter(int index) { return parameters[index]; }

        // Unity hashes names with CRC-32.
        public static int StringToHash(string name)
        {
            if (name == null) name = "";
            uint crc = 0xFFFFFFFFu;
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(name);
            for (int i = 0; i < bytes.Length; i++)
            {
                crc ^= bytes[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        private void Remember(string name, AnimatorControllerParameterType type)
        {
            int id = StringToHash(name);
            m_ParamNames[id] = name;
            m_ParamTypes[id] = type;
        }

        public void SetTrigger(string name) { Remember(name, AnimatorControllerParameterType.Trigger); SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { m_Triggers.Add(id); if (!m_ParamTypes.ContainsKey(id)) { m_ParamTypes[id] = AnimatorControllerParameterType.Trigger; m_ParamNames[id] = id.ToString(); } FollowGraph(); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Triggers.Remove(id); }
        public bool GetTrigger(string name) { return m_Triggers.Contains(StringToHash(name)); }

        public void SetBool(string name, bool value) { Remember(name, AnimatorControllerParameterType.Bool); m_Bools[StringToHash(name)] = value; FollowGraph(); }
        public void SetBool(int id, bool value) { m_Bools[id] = value; FollowGraph(); }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return m_Bools.TryGetValue(id, out v) && v; }

        public void SetFloat(string name, float value) { Remember(name, AnimatorControllerParameterType.Float); m_Floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_Floats[id] = value; }
        /// <summary>
        /// Damping is ignored here. The value is set at once, while Unity moves it toward the
        /// target over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public void SetFloat(int id, float value, float dampTime, float deltaTime) { SetFloat(id, value); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return m_Floats.TryGetValue(id, out v) ? v : 0f; }

        public void SetInteger(string name, int value) { Remember(name, AnimatorControllerParameterType.Int); m_Ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_Ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { int v; return m_Ints.TryGetValue(id, out v) ? v : 0; }

        /// <summary>
        /// Always false in this stub, while Unity reports whether a curve drives the parameter.
        /// </summary>
        public bool IsParameterControlledByCurve(string name) { return false; }
        public bool IsParameterControlledByCurve(int id) { return false; }

        private float Clock { get { return updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time; } }

        // Brings every layer's elapsed time up to the current game time, while the animator runs.
        private void Advance()
        {
            float now = Clock;
            if (m_LastClock < 0f) m_LastClock = now;
            float dt = now - m_LastClock;
            m_LastClock = now;
            if (dt <= 0f || !isActiveAndEnabled) return;
            for (int i = 0; i < m_Layers.Count; i++)
                if (m_Layers[i] != null) Move(m_Layers[i], dt * speed);
        }

        // Moves a layer's time on and sends the clip's animation events that fall inside the step, as Unity does.
        private void Move(LayerState ls, float step)
        {
            float before = ls.elapsed;
            ls.elapsed += step;
            AnimationClip clip = ls.clip;
            if (!fireEvents || clip == null || step <= 0f) return;
            AnimationEvent[] events = clip.events;
            if (events.Length == 0) return;
            float len = clip.length;
            bool loop = clip.isLooping || clip.wrapMode == WrapMode.Loop;
            for (int i = 0; i < events.Length; i++)
            {
                float t = events[i].time;
                bool hit;
                if (loop && len > 0f)
                {
                    float k = Mathf.Floor((before - t) / len) + 1f;
                    hit = t + k * len <= ls.elapsed;
                }
                else hit = t > before && t <= ls.elapsed || (before == 0f && t == 0f);
                if (hit) SendEvent(events[i]);
            }
        }

        private void SendEvent(AnimationEvent e)
        {
            if (string.IsNullOrEmpty(e.functionName)) return;
            object arg = null;
            if (e.objectReferenceParameter != null) arg = e.objectReferenceParameter;
            else if (!string.IsNullOrEmpty(e.stringParameter)) arg = e.stringParameter;
            else if (e.floatParameter != 0f) arg = e.floatParameter;
            else if (e.intParameter != 0) arg = e.intParameter;
            gameObject.SendMessage(e.functionName, arg, SendMessageOptions.DontRequireReceiver);
        }

        private void Update()
        {
            Advance();
            FollowGraph();
        }

        private LayerState Layer(int index)
        {
            if (index < 0) index = 0;
            while (m_Layers.Count <= index) m_Layers.Add(new LayerState { weight = m_Layers.Count == 0 ? 1f : 0f });
            return m_Layers[index];
        }

        public void Update(float deltaTime)
        {
            Advance();
            for (int i = 0; i < m_Layers.Count; i++)
                if (m_Layers[i] != null) Move(m_Layers[i], deltaTime * speed);
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (stateName != null && stateName.IndexOf('.') >= 0) stateName = stateName.Substring(stateName.LastIndexOf('.') + 1);
            EnterState(stateName, StringToHash(stateName), layer, normalizedTime);
        }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            string name;
            if (!s_StateNames.TryGetValue(stateNameHash, out name))
            {
                AnimationClip clip = m_Controller != null ? m_Controller.FindClip(stateNameHash) : null;
                name = clip != null ? clip.name : null;
            }
            EnterState(name, name != null ? StringToHash(name) : stateNameHash, layer, normalizedTime);
        }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity)
        {
            Play(stateName, layer, float.IsNegativeInfinity(fixedTime) ? fixedTime : 0f);
            if (!float.IsNegativeInfinity(fixedTime)) Layer(layer).elapsed = fixedTime;
        }

        /// <summary>
        /// Transition durations are ignored in this stub, so every cross-fade is an immediate Play,
        /// unlike Unity, which blends the two states over the duration.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName, -1, float.NegativeInfinity); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) { Play(stateName, layer, normalizedTimeOffset); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) { Play(stateHashName, layer, normalizedTimeOffset); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) { PlayInFixedTime(stateName, layer, fixedTimeOffset); }

        // Names of states played by name, by short and full-path hash, so a state can be played again by either hash.
        private static readonly Dictionary<int, string> s_StateNames = new Dictionary<int, string>();

        private void EnterState(string stateName, int hash, int layer, float normalizedTime)
        {
            Advance();
            int li = layer < 0 ? 0 : layer;
            string previous = li < m_Layers.Count ? m_Layers[li].name : null;
            EnterStateRaw(stateName, hash, layer, normalizedTime);
            if (m_Controller != null && li == 0 && previous != m_Layers[0].name) NotifyStateChange(previous, m_Layers[0].name);
        }

        private void NotifyStateChange(string from, string to)
        {
            RuntimeAnimatorController.State a = from != null ? m_Controller.FindState(from) : null;
            RuntimeAnimatorController.State b = to != null ? m_Controller.FindState(to) : null;
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            if (a != null) foreach (StateMachineBehaviour smb in a.behaviours.ToArray()) smb.OnStateExit(this, info, 0);
            if (b != null) foreach (StateMachineBehaviour smb in b.behaviours.ToArray()) smb.OnStateEnter(this, info, 0);
        }

        // Follows the scene-described transitions: parameter conditions first, then a finished state's next state.
        private void FollowGraph()
        {
            if (m_Controller == null || m_Controller.states.Count == 0 || !isActiveAndEnabled) return;
            for (int guard = 0; guard < 8; guard++)
            {
                LayerState ls = Layer(0);
                if (ls.name == null)
                {
                    if (m_Controller.defaultState == null) return;
                    EnterState(m_Controller.defaultState, StringToHash(m_Controller.defaultState), 0, float.NegativeInfinity);
                    continue;
                }
                RuntimeAnimatorController.Transition taken = null;
                foreach (RuntimeAnimatorController.Transition t in m_Controller.transitions)
                {
                    if (t.from != null && t.from != ls.name) continue;
                    if (t.from == null && t.to == ls.name) continue;
                    if (t.trigger != null && !m_Triggers.Contains(StringToHash(t.trigger))) continue;
                    if (t.boolName != null && GetBool(t.boolName) != t.boolValue) continue;
                    if (t.trigger == null && t.boolName == null) continue;
                    taken = t;
                    break;
                }
                if (taken != null)
                {
                    if (taken.trigger != null) m_Triggers.Remove(StringToHash(taken.trigger));
                    EnterState(taken.to, StringToHash(taken.to), 0, 0f);
                    continue;
                }
                RuntimeAnimatorController.State st = m_Controller.FindState(ls.name);
                if (st != null && st.next != null && ls.elapsed >= ls.length)
                {
                    float over = ls.elapsed - ls.length;
                    EnterState(st.next, StringToHash(st.next), 0, 0f);
                    Layer(0).elapsed = over;
                    continue;
                }
                return;
            }
        }

        private void EnterStateRaw(string stateName, int hash, int layer, float normalizedTime)
        {
            if (stateName != null)
            {
                s_StateNames[hash] = stateName;
                s_StateNames[StringToHash(GetLayerName(layer < 0 ? 0 : layer) + "." + stateName)] = stateName;
            }
            LayerState ls = Layer(layer);
            bool same = ls.hash == hash && ls.name != null;
            ls.name = stateName ?? hash.ToString();
            ls.hash = hash;
            RuntimeAnimatorController.State graphState = m_Controller != null && stateName != null ? m_Controller.FindState(stateName) : null;
            ls.clip = graphState != null && graphState.clip != null ? graphState.clip
                : m_Controller != null ? (stateName != null ? m_Controller.FindClip(stateName) : m_Controller.FindClip(hash)) : null;
            ls.length = ls.clip != null && ls.clip.length > 0f ? ls.clip.length : 1f;
            if (!float.IsNegativeInfinity(normalizedTime)) ls.elapsed = normalizedTime * ls.length;
            else if (!same) ls.elapsed = 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            AnimatorStateInfo info = new AnimatorStateInfo();
            if (layerIndex < 0 || layerIndex >= m_Layers.Count || m_Layers[layerIndex].name == null)
            {
                info.m_Length = 1f;
                info.m_Speed = 1f;
                return info;
            }
            LayerState ls = m_Layers[layerIndex];
            string layerName = GetLayerName(layerIndex);
            info.m_Name = ls.name;
            info.m_Name_Hash = ls.hash;
            info.m_FullPath = StringToHash(layerName + "." + ls.name);
            info.m_Length = ls.length;
            info.m_Speed = 1f;
            info.m_Loop = ls.clip != null && ls.clip.isLooping;
            info.m_NormalizedTime = ls.length > 0f ? ls.elapsed / ls.length : 0f;
            return info;
        }

        /// <summary>
        /// Transitions are instant in this stub, so there is never a next state and IsInTransition
        /// is always false, while Unity reports the target state while a transition runs.
        /// </summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }
        public bool IsInTransition(int layerIndex) { return false; }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (layerIndex < 0 || layerIndex >= m_Layers.Count || m_Layers[layerIndex].clip == null) return new AnimatorClipInfo[0];
            return new AnimatorClipInfo[] { new AnimatorClipInfo { m_Clip = m_Layers[layerIndex].clip, m_Weight = 1f } };
        }

        public void GetCurrentAnimatorClipInfo(int layerIndex, List<AnimatorClipInfo> clips)
        {
            clips.Clear();
            clips.AddRange(GetCurrentAnimatorClipInfo(layerIndex));
        }

        public int GetCurrentAnimatorClipInfoCount(int layerIndex) { return GetCurrentAnimatorClipInfo(layerIndex).Length; }
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }

        /// <summary>
        /// Unlike Unity, which looks in the controller's states, this stub gives true only for a
        /// clip whose name hashes to stateID or for the layer's current state.
        /// </summary>
        public bool HasState(int layerIndex, int stateID)
        {
            if (m_Controller != null && m_Controller.FindClip(stateID) != null) return true;
            return layerIndex >= 0 && layerIndex < m_Layers.Count && m_Layers[layerIndex].hash == stateID && m_Layers[layerIndex].name != null;
        }

        /// <summary>
        /// Layer names are built from the index in this stub, while Unity returns the names set in
        /// the controller.
        /// </summary>
        public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex; }
        public int GetLayerIndex(string layerName)
        {
            if (layerName == "Base Layer") return 0;
            int n;
            if (layerName != null && layerName.StartsWith("Layer ") && int.TryParse(layerName.Substring(6), out n)) return n;
            return -1;
        }
        public float GetLayerWeight(int layerIndex) { return layerIndex == 0 ? 1f : (layerIndex < m_Layers.Count ? m_Layers[layerIndex].weight : 0f); }
        public void SetLayerWeight(int layerIndex, float weight) { if (layerIndex > 0) Layer(layerIndex).weight = weight; }

        public void Rebind()
        {
            m_Layers.Clear();
            m_Triggers.Clear();
        }

        /// <summary>
        /// Playback, recording, default-value writing, root motion and look-at calls do nothing in
        /// this stub.
        /// </summary>
        public void StopPlayback() { }
        public void StartPlayback() { }
        public void StartRecording(int frameCount) { }
        public void StopRecording() { }
        public void WriteDefaultValues() { }
        public void ApplyBuiltinRootMotion() { }
        public void SetLookAtPosition(Vector3 lookAtPosition) { }
        public void SetLookAtWeight(float weight) { }
        /// <summary>
        /// Always null in this stub, while Unity returns the bone's transform for a humanoid
        /// avatar.
        /// </summary>
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) { return null; }

        // State behaviours belong to the controller's states; without a controller asset each asked-for type gets one instance here.
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            if (m_Controller != null)
                foreach (RuntimeAnimatorController.State st in m_Controller.states)
                    foreach (StateMachineBehaviour smb in st.behaviours)
                        if (smb is T) return (T)smb;
            // Where no state holds a T, Unity gives null, while this stub creates one and keeps it
            // for later calls.
            for (int i = 0; i < m_Behaviours.Count; i++)
                if (m_Behaviours[i] is T) return (T)m_Behaviours[i];
            T created = (T)ScriptableObject.CreateInstance(typeof(T));
            m_Behaviours.Add(created);
            return created;
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            List<T> list = new List<T>();
            if (m_Controller != null)
                foreach (RuntimeAnimatorController.State st in m_Controller.states)
                    foreach (StateMachineBehaviour smb in st.behaviours)
                        if (smb is T) list.Add((T)smb);
            for (int i = 0; i < m_Behaviours.Count; i++)
                if (m_Behaviours[i] is T) list.Add((T)m_Behaviours[i]);
            return list.ToArray();
        }
    }

    public class Avatar : Object
    {
        /// <summary>
        /// Both are always false in this stub, whatever avatar is set.
        /// </summary>
        public bool isValid { get { return false; } }
        public bool isHuman { get { return false; } }
    }

    public enum HumanBodyBones { Hips = 0, Spine = 7, Chest = 8, Neck = 9, Head = 10, LastBone = 55 }
}
