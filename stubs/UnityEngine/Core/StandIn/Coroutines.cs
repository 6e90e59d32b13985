// Stand-in for the Unity engine: coroutines, yield instructions and Invoke/InvokeRepeating by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal CoroutineWait m_Wait;
        internal float m_WaitUntil;
        internal int m_ResumeFrame;
        internal object m_WaitObject;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntilTime = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntilTime < 0) m_WaitUntilTime = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntilTime;
                if (!wait) Reset();
                return wait;
            }
        }
        public override void Reset() { m_WaitUntilTime = -1; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }
}

namespace UnityEngine.StandIn
{
    internal enum CoroutineWait { None, NextFrame, Seconds, EndOfFrame, FixedUpdate, Coroutine, AsyncOperation }

    internal static class CoroutineRunner
    {
        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static void Clear() { s_All.Clear(); }
        internal static int Count { get { return s_All.Count; } }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.m_Destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner.gameObject != null ? owner.gameObject.name : "?") + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Root = routine;
            co.m_MethodName = methodName;
            co.m_Stack.Push(routine);
            s_All.Add(co);
            Advance(co);
            return co;
        }

        static void Finish(Coroutine co)
        {
            if (co.m_Done) return;
            co.m_Done = true;
            s_All.Remove(co);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return;
            foreach (Coroutine co in s_All.ToArray())
                if (co.m_Owner == (object)owner && co.m_Root == routine) Finish(co);
        }
        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine == null) return;
            Finish(routine);
        }
        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in s_All.ToArray())
                if (co.m_Owner == (object)owner && co.m_MethodName == methodName) Finish(co);
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_All.ToArray())
                if (co.m_Owner == (object)owner) Finish(co);
        }

        static void Advance(Coroutine co)
        {
            while (true)
            {
                if (co.m_Done) return;
                if (co.m_Owner.m_Destroyed) { Finish(co); return; }
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_Owner);
                    Finish(co);
                    return;
                }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                if (SetWait(co, top.Current)) return;
            }
        }

        // returns false when a nested enumerator was pushed and must run now
        static bool SetWait(Coroutine co, object cur)
        {
            co.m_WaitObject = null;
            if (cur == null)
            {
                co.m_Wait = CoroutineWait.NextFrame;
                co.m_ResumeFrame = Time.frameCount + 1;
                return true;
            }
            WaitForSeconds wfs = cur as WaitForSeconds;
            if (wfs != null)
            {
                co.m_Wait = CoroutineWait.Seconds;
                co.m_WaitUntil = Time.time + wfs.m_Seconds;
                co.m_ResumeFrame = Time.frameCount + 1;
                return true;
            }
            if (cur is WaitForEndOfFrame)
            {
                co.m_Wait = CoroutineWait.EndOfFrame;
                co.m_ResumeFrame = Time.frameCount;
                return true;
            }
            if (cur is WaitForFixedUpdate)
            {
                co.m_Wait = CoroutineWait.FixedUpdate;
                return true;
            }
            Coroutine other = cur as Coroutine;
            if (other != null)
            {
                co.m_Wait = CoroutineWait.Coroutine;
                co.m_WaitObject = other;
                co.m_ResumeFrame = Time.frameCount + 1;
                return true;
            }
            AsyncOperation op = cur as AsyncOperation;
            if (op != null)
            {
                co.m_Wait = CoroutineWait.AsyncOperation;
                co.m_WaitObject = op;
                co.m_ResumeFrame = Time.frameCount + 1;
                return true;
            }
            IEnumerator nested = cur as IEnumerator;
            if (nested != null)
            {
                co.m_Stack.Push(nested);
                return false;
            }
            co.m_Wait = CoroutineWait.NextFrame;
            co.m_ResumeFrame = Time.frameCount + 1;
            return true;
        }

        static bool Ready(Coroutine co, CoroutineWait phase)
        {
            switch (co.m_Wait)
            {
                case CoroutineWait.NextFrame:
                    return phase == CoroutineWait.NextFrame && Time.frameCount >= co.m_ResumeFrame;
                case CoroutineWait.Seconds:
                    return phase == CoroutineWait.NextFrame && Time.frameCount >= co.m_ResumeFrame && Time.time >= co.m_WaitUntil;
                case CoroutineWait.EndOfFrame:
                    return phase == CoroutineWait.EndOfFrame && Time.frameCount >= co.m_ResumeFrame;
                case CoroutineWait.FixedUpdate:
                    return phase == CoroutineWait.FixedUpdate;
                case CoroutineWait.Coroutine:
                    return phase == CoroutineWait.NextFrame && ((Coroutine)co.m_WaitObject).m_Done;
                case CoroutineWait.AsyncOperation:
                    return phase == CoroutineWait.NextFrame && ((AsyncOperation)co.m_WaitObject).isDone;
            }
            return false;
        }

        internal static void Tick(CoroutineWait phase)
        {
            if (s_All.Count == 0) return;
            foreach (Coroutine co in s_All.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed) { Finish(co); continue; }
                if (Ready(co, phase)) Advance(co);
            }
        }
    }

    internal static class InvokeRunner
    {
        class Entry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float rate;
            public bool cancelled;
        }
        static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Clear() { s_Entries.Clear(); }

        internal static void Add(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            s_Entries.Add(new Entry { owner = owner, method = methodName, time = Time.time + Math.Max(0f, time), rate = repeatRate });
        }
        internal static void Cancel(MonoBehaviour owner, string methodName)
        {
            foreach (Entry e in s_Entries.ToArray())
                if (e.owner == (object)owner && (methodName == null || e.method == methodName)) { e.cancelled = true; s_Entries.Remove(e); }
        }
        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            foreach (Entry e in s_Entries)
                if (e.owner == (object)owner && (methodName == null || e.method == methodName)) return true;
            return false;
        }
        internal static void Tick()
        {
            if (s_Entries.Count == 0) return;
            foreach (Entry e in s_Entries.ToArray())
            {
                if (e.cancelled) continue;
                if (e.owner.m_Destroyed) { s_Entries.Remove(e); continue; }
                if (Time.time < e.time) continue;
                if (e.rate < 0) s_Entries.Remove(e);
                else e.time = e.rate > 0 ? e.time + e.rate : Time.time;
                if (e.rate > 0 && e.time < Time.time) e.time = Time.time + e.rate;
                MethodInfo m = MessageCache.Find(e.owner.GetType(), e.method, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                    s_Entries.Remove(e);
                    continue;
                }
                MessageCache.Invoke(m, e.owner, null);
            }
        }
    }
}
