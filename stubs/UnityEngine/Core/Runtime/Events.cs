// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent with runtime listeners and persistent calls (no argument or a bool) really invoked).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>
    /// Keeps listeners as plain delegates run in order, and runs inspector-style persistent calls
    /// by reflection before them, in the no-argument event only; StandIn.PersistentCalls is how
    /// setup code adds such calls.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum PersistentListenerMode { EventDefined = 0, Void = 1, Object = 2, Int = 3, Float = 4, String = 5, Bool = 6 }
    public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> m_Calls = new List<Delegate>();

        internal void AddCall(Delegate d)
        {
            if (d == null) return;
            if (m_Calls == null) m_Calls = new List<Delegate>();
            m_Calls.Add(d);
        }
        internal void RemoveCall(Delegate d)
        {
            if (d == null || m_Calls == null) return;
            for (int i = m_Calls.Count - 1; i >= 0; i--)
                if (m_Calls[i].Equals(d)) { m_Calls.RemoveAt(i); }
        }
        internal Delegate[] Snapshot()
        {
            if (m_Calls == null || m_Calls.Count == 0) return Array.Empty<Delegate>();
            return m_Calls.ToArray();
        }

        // Listeners set in the inspector (a scene or prefab's target object and method name, no argument); copied and
        // remapped with their object by Instantiate. The player's setup adds them through StandIn.PersistentCalls.
        [Serializable]
        internal class PersistentCall
        {
            [SerializeField] internal Object m_Target;
            [SerializeField] internal string m_MethodName;
            [SerializeField] internal UnityEventCallState m_CallState = UnityEventCallState.RuntimeOnly;
            // A static bool argument (PersistentListenerMode.Bool), as the inspector gives GameObject.SetActive.
            [SerializeField] internal PersistentListenerMode m_Mode = PersistentListenerMode.Void;
            [SerializeField] internal bool m_BoolArgument;
        }
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void InvokePersistent()
        {
            if (m_PersistentCalls == null) return;
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.m_CallState == UnityEventCallState.Off || call.m_Target == null) continue;
                bool withBool = call.m_Mode == PersistentListenerMode.Bool;
                // Only the Void and Bool modes are honoured here: a call in Object, Int, Float or
                // String mode is looked up with no parameters and its argument is never passed,
                // whereas Unity passes the stored argument.
                MethodInfo m = GetValidMethodInfo(call.m_Target, call.m_MethodName, withBool ? new[] { typeof(bool) } : Type.EmptyTypes);
                if (m != null) m.Invoke(call.m_Target, withBool ? new object[] { call.m_BoolArgument } : null);
            }
        }

        public int GetPersistentEventCount() { return m_PersistentCalls == null ? 0 : m_PersistentCalls.Count; }
        public Object GetPersistentTarget(int index) { return m_PersistentCalls[index].m_Target; }
        public string GetPersistentMethodName(int index) { return m_PersistentCalls[index].m_MethodName; }
        public void SetPersistentListenerState(int index, UnityEventCallState state) { m_PersistentCalls[index].m_CallState = state; }
        public void RemoveAllListeners() { if (m_Calls != null) m_Calls.Clear(); }
        internal int ListenerCount { get { return m_Calls == null ? 0 : m_Calls.Count; } }
        public override string ToString() { return base.ToString() + " " + GetType().FullName; }

        public static MethodInfo GetValidMethodInfo(object obj, string functionName, Type[] argumentTypes)
        {
            return obj == null ? null : obj.GetType().GetMethod(functionName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, argumentTypes, null);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke()
        {
            InvokePersistent();
            foreach (Delegate d in Snapshot()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        /// <summary>
        /// Persistent calls are not run by this or the other generic events in this stub, unlike
        /// Unity, which runs them for UnityEvent&lt;T0&gt; and its kin too.
        /// </summary>
        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Snapshot()) ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (Delegate d in Snapshot()) ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            foreach (Delegate d in Snapshot()) ((UnityAction<T0, T1, T2, T3>)d)(arg0, arg1, arg2, arg3);
        }
    }
}

namespace UnityEngine.StandIn
{
    public static class PersistentCalls
    {
        /// <summary>What the inspector does: adds a call of target's method (no argument) to the event, kept when its object is instantiated.</summary>
        public static void Add(UnityEngine.Events.UnityEventBase unityEvent, Object target, string methodName)
        {
            UnityEngine.Events.UnityEventBase.PersistentCall call = new UnityEngine.Events.UnityEventBase.PersistentCall();
            call.m_Target = target;
            call.m_MethodName = methodName;
            unityEvent.m_PersistentCalls.Add(call);
        }

        /// <summary>The same with a static bool argument (GameObject.SetActive(true), say).</summary>
        public static void Add(UnityEngine.Events.UnityEventBase unityEvent, Object target, string methodName, bool argument)
        {
            Add(unityEvent, target, methodName);
            UnityEngine.Events.UnityEventBase.PersistentCall call = unityEvent.m_PersistentCalls[unityEvent.m_PersistentCalls.Count - 1];
            call.m_Mode = UnityEngine.Events.PersistentListenerMode.Bool;
            call.m_BoolArgument = argument;
        }
    }
}
