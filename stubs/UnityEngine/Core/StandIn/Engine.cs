// Stand-in for the Unity engine: the player loop and object registry that drive the game's scripts.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        [ThreadStatic] internal static GameObject s_ConstructingFor;

        internal static readonly List<GameObject> s_AllObjects = new List<GameObject>();
        internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<Behaviour> s_PendingStart = new List<Behaviour>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> s_TimedDestroys = new List<KeyValuePair<Object, float>>();
        static readonly ConcurrentQueue<Action> s_MainThreadQueue = new ConcurrentQueue<Action>();
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        static double s_LastFrameTime = -1;
        static bool s_InStep;
        internal static int s_MainThreadId = Thread.CurrentThread.ManagedThreadId;

        internal static bool s_DeferAwake;
        internal static List<Component> s_SetupCreated;
        internal static HashSet<Component> s_Filled;
        internal static SceneData s_SceneForNew;

        // ---------------- public driver API ----------------
        public static bool QuitRequested { get { return Application.s_QuitRequested; } }
        public static Scene ActiveScene { get { return SceneManager.GetActiveScene(); } }
        public static string DataDirectory { get { return s_DataDir; } }
        public static readonly List<string> OpenedUrls = new List<string>();

        public static void RegisterScene(int buildIndex, string name, Action setup)
        {
            SceneTable.Register(buildIndex, name, setup);
        }

        internal static string s_DataDir = Path.GetFullPath("PlayerData");
        public static void SetDataDirectory(string path)
        {
            s_DataDir = Path.GetFullPath(path);
            Directory.CreateDirectory(s_DataDir);
            PlayerPrefs.Reload();
        }

        public static void SetApplicationInfo(string identifier, string version, string productName, string companyName)
        {
            if (identifier != null) Application.s_Identifier = identifier;
            if (version != null) Application.s_Version = version;
            if (productName != null) Application.s_ProductName = productName;
            if (companyName != null) Application.s_CompanyName = companyName;
        }

        public static void PressKey(KeyCode key) { Input.Press(key); }

        // What the device does when the app goes to the background and back.
        public static void SendApplicationPause(bool paused) { BroadcastApplicationMessage("OnApplicationPause", paused); }
        public static void SendApplicationFocus(bool focused) { BroadcastApplicationMessage("OnApplicationFocus", focused); }

        public static void RunOnMainThread(Action action)
        {
            if (action != null) s_MainThreadQueue.Enqueue(action);
        }

        internal static bool IsMainThread { get { return Thread.CurrentThread.ManagedThreadId == s_MainThreadId; } }

        internal static float RealTime { get { return (float)s_Clock.Elapsed.TotalSeconds; } }

        public static void Step()
        {
            if (s_InStep) return;
            s_InStep = true;
            try { StepInner(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_InStep = false; }
        }

        static void StepInner()
        {
            s_MainThreadId = Thread.CurrentThread.ManagedThreadId;
            double now = s_Clock.Elapsed.TotalSeconds;
            float unscaled = s_LastFrameTime < 0 ? 1f / 60f : (float)(now - s_LastFrameTime);
            s_LastFrameTime = now;
            Time.BeginFrame(unscaled);
            Input.BeginFrame();

            DrainMainThreadQueue();
            SceneTable.ProcessPending();
            RunStarts();

            int fixedSteps = 0;
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time && fixedSteps < 10)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixed = true;
                CallOnAll("FixedUpdate");
                Time.s_InFixed = false;
                CoroutineRunner.Tick(CoroutineWait.FixedUpdate);
                fixedSteps++;
            }
            // When the cap of 10 steps is reached, the fixed clock jumps straight to Time.time and
            // the rest of the backlog is dropped; Unity instead bounds catch-up through
            // Time.maximumDeltaTime, which clamps the frame's delta, not through a count of steps.
            if (fixedSteps == 10) Time.s_FixedTime = Time.s_Time;

            CallOnAll("Update");
            InvokeRunner.Tick();
            CoroutineRunner.Tick(CoroutineWait.NextFrame);
            RunStarts();
            CallOnAll("LateUpdate");
            CoroutineRunner.Tick(CoroutineWait.EndOfFrame);
            // Destroy requests take effect only here, after LateUpdate and after the
            // WaitForEndOfFrame coroutines, so those coroutines still see objects destroyed this
            // frame as alive; Unity finishes such destruction before rendering, which comes before
            // WaitForEndOfFrame resumes.
            ProcessDestroys();
            DrainMainThreadQueue();
            PlayerPrefs.FlushIfDirty();
        }

        public static void RunFor(float seconds)
        {
            Stopwatch sw = Stopwatch.StartNew();
            do
            {
                double start = sw.Elapsed.TotalMilliseconds;
                Step();
                if (QuitRequested) break;
                double left = 1000.0 / 60.0 - (sw.Elapsed.TotalMilliseconds - start);
                if (left > 1) Thread.Sleep((int)left);
            }
            while (sw.Elapsed.TotalSeconds < seconds);
        }

        public static bool RunUntil(Func<bool> cond, float timeoutSeconds)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (true)
            {
                if (cond()) return true;
                if (sw.Elapsed.TotalSeconds >= timeoutSeconds || QuitRequested) return cond();
                double start = sw.Elapsed.TotalMilliseconds;
                Step();
                double left = 1000.0 / 60.0 - (sw.Elapsed.TotalMilliseconds - start);
                if (left > 1) Thread.Sleep((int)left);
            }
        }

        public static GameObject Find(string nameOrPath) { return FindActive(nameOrPath); }

        // Every active GameObject with that name or hierarchy path, breadth-first.
        public static List<GameObject> FindAll(string nameOrPath)
        {
            List<GameObject> res = new List<GameObject>();
            if (string.IsNullOrEmpty(nameOrPath)) return res;
            bool anchored = nameOrPath.StartsWith("/");
            string[] parts = nameOrPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return res;
            string last = parts[parts.Length - 1];
            Queue<GameObject> queue = new Queue<GameObject>(RootsInOrder());
            while (queue.Count > 0)
            {
                GameObject go = queue.Dequeue();
                if (!go.activeInHierarchy) continue;
                if (go.name == last && PathMatches(go, parts, anchored)) res.Add(go);
                foreach (Transform c in go.m_Transform.m_Children) queue.Enqueue(c.gameObject);
            }
            return res;
        }

        public static List<GameObject> AllActiveObjects()
        {
            List<GameObject> res = new List<GameObject>();
            foreach (GameObject root in RootsInOrder())
                CollectActive(root, res);
            return res;
        }
        static void CollectActive(GameObject go, List<GameObject> res)
        {
            if (!go.activeInHierarchy) return;
            res.Add(go);
            foreach (Transform c in go.m_Transform.m_Children.ToArray()) CollectActive(c.gameObject, res);
        }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            Transform t = go.m_Transform.m_Parent;
            while (t != null) { path = t.name + "/" + path; t = t.m_Parent; }
            return path;
        }

        public static void Reset()
        {
            // As when play stops: every live behaviour gets OnDisable/OnDestroy, so handlers it added to static events go.
            foreach (GameObject go in s_AllObjects.ToArray())
            {
                if (go.m_Destroyed || go.m_Transform.m_Parent != null) continue;
                try { DestroyGameObject(go); }
                catch (Exception e) { Debug.LogException(e); }
            }
            foreach (GameObject go in s_AllObjects.ToArray())
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            s_AllObjects.Clear();
            s_Behaviours.Clear();
            s_PendingStart.Clear();
            s_DestroyQueue.Clear();
            s_TimedDestroys.Clear();
            Action a;
            while (s_MainThreadQueue.TryDequeue(out a)) { }
            CoroutineRunner.Clear();
            InvokeRunner.Clear();
            SceneTable.Reset();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            OpenedUrls.Clear();
            s_LastFrameTime = -1;
            s_DeferAwake = false;
            s_SetupCreated = null;
            s_Filled = null;
            s_SceneForNew = null;
            PlayerPrefs.Reload();
            Resources.Clear();
            AssetBundle.UnloadAllAssetBundles(false);
            s_AssetRoot = null;
        }

        public static void FillSerializedFields(Component c)
        {
            if (c == null) return;
            bool outer = !s_DeferAwake;
            if (outer) BeginDefer();
            if (s_Filled == null) s_Filled = new HashSet<Component>();
            s_Filled.Add(c);
            SerializedFiller.Fill(c, 0);
            if (outer) EndDefer(false);
        }

        // ---------------- prefabs (assets that are GameObjects) ----------------
        static GameObject s_AssetRoot;
        internal static bool IsAssetRoot(GameObject go) { return s_AssetRoot != null && (object)go == s_AssetRoot; }

        // A blank prefab: an active GameObject under a hidden inactive root, so its scripts do not run but its clones do.
        internal static GameObject NewPrefab(string name, Type component)
        {
            if (s_AssetRoot == null || s_AssetRoot.m_Destroyed)
            {
                SceneData prev = s_SceneForNew;
                s_SceneForNew = SceneTable.DontDestroyScene;
                s_AssetRoot = new GameObject("[StandIn Assets]");
                s_SceneForNew = prev;
                s_AssetRoot.m_ActiveSelf = false;
            }
            GameObject go = new GameObject(name);
            SetParent(go.m_Transform, s_AssetRoot.m_Transform, false);
            if (component != null)
            {
                Component c = AddComponent(go, component);
                if (c != null) FillSerializedFields(c);
            }
            return go;
        }

        // ---------------- setup (deferred Awake) ----------------
        internal static void BeginDefer()
        {
            s_DeferAwake = true;
            s_SetupCreated = new List<Component>();
            s_Filled = new HashSet<Component>();
        }

        internal static void EndDefer(bool fillAll)
        {
            if (fillAll)
            {
                for (int i = 0; i < s_SetupCreated.Count; i++)
                {
                    Component c = s_SetupCreated[i];
                    if (c.m_Destroyed || s_Filled.Contains(c)) continue;
                    s_Filled.Add(c);
                    try { SerializedFiller.Fill(c, 0); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
            s_DeferAwake = false;
            s_SetupCreated = null;
            s_Filled = null;
            foreach (GameObject go in s_AllObjects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b == null || b.m_Destroyed) continue;
                    if (!b.m_Awoken || (b.m_Enabled && !b.m_EnableCalled)) AwakeAndEnable(b);
                }
            }
        }

        // ---------------- registry ----------------
        internal static void RegisterGameObject(GameObject go, bool rect)
        {
            Transform t = (Transform)CreateComponentInstance(go, rect ? typeof(RectTransform) : typeof(Transform));
            go.m_Transform = t;
            go.m_Components.Add(t);
            go.m_Scene = s_SceneForNew ?? SceneTable.ActiveOrDefault();
            s_AllObjects.Add(go);
        }

        static Component CreateComponentInstance(GameObject go, Type type)
        {
            GameObject prev = s_ConstructingFor;
            s_ConstructingFor = go;
            Component c;
            try
            {
                c = (Component)NewComponent(type);
            }
            finally
            {
                s_ConstructingFor = prev;
            }
            c.m_GameObject = go;
            return c;
        }

        // A component class with only constructors that take parameters is still created, as Unity does: the object is
        // made without a constructor of its own and the nearest base class's parameterless one runs.
        static object NewComponent(Type type)
        {
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            if (type.GetConstructor(any, null, Type.EmptyTypes, null) != null) return Activator.CreateInstance(type, true);
            object o = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            Type b = type.BaseType;
            while (b.GetConstructor(any, null, Type.EmptyTypes, null) == null) b = b.BaseType;
            b.GetConstructor(any, null, Type.EmptyTypes, null).Invoke(o, null);
            return o;
        }

        static readonly Dictionary<Type, int> s_ExecOrder = new Dictionary<Type, int>();
        static int ExecutionOrder(Type t)
        {
            int order;
            if (s_ExecOrder.TryGetValue(t, out order)) return order;
            DefaultExecutionOrder a = (DefaultExecutionOrder)Attribute.GetCustomAttribute(t, typeof(DefaultExecutionOrder), true);
            order = a != null ? a.order : 0;
            s_ExecOrder[t] = order;
            return order;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go == null || go.m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (type == null) throw new ArgumentNullException("componentType");
            if (type == typeof(Transform)) return go.m_Transform;
            if (type == typeof(RectTransform))
            {
                if (!(go.m_Transform is RectTransform)) ReplaceWithRectTransform(go);
                return go.m_Transform;
            }
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type) || type.ContainsGenericParameters)
            {
                Debug.LogError("AddComponent asking for invalid type '" + type.Name + "'");
                return null;
            }
            if (Attribute.IsDefined(type, typeof(DisallowMultipleComponent), true))
            {
                foreach (Component existing in go.m_Components)
                    if (!existing.m_Destroyed && existing.GetType() == type)
                    {
                        Debug.LogWarning("Can't add component '" + type.Name + "' to " + go.name + " because such a component is already added to the game object!");
                        return null;
                    }
            }
            foreach (RequireComponent req in (RequireComponent[])Attribute.GetCustomAttributes(type, typeof(RequireComponent), true))
            {
                foreach (Type rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (rt == null || rt == type) continue;
                    if (go.GetComponent(rt) != null) continue;
                    if (rt.IsAbstract || rt.IsInterface) continue;
                    AddComponent(go, rt);
                }
            }
            Component c;
            try
            {
                c = CreateComponentInstance(go, type);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            go.m_Components.Add(c);
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                // Behaviours of order 0 are appended at the end, while the others go after every
                // entry of lower or equal order. So with A (order 0) then B (order 5) in the list,
                // a later C of order 0 lands after B and its Update runs after B's. Unity runs all
                // scripts of a lower execution order before those of a higher one.
                int order = ExecutionOrder(type);
                int idx = s_Behaviours.Count;
                if (order != 0)
                {
                    idx = 0;
                    while (idx < s_Behaviours.Count && ExecutionOrder(s_Behaviours[idx].GetType()) <= order) idx++;
                }
                s_Behaviours.Insert(idx, b);
            }
            if (s_DeferAwake && s_SetupCreated != null) s_SetupCreated.Add(c);
            if (b != null && go.activeInHierarchy) AwakeAndEnable(b);
            return c;
        }

        // adds a component as Instantiate does: no RequireComponent/Disallow checks, Awake as usual (deferred by the caller)
        internal static Component AddComponentRaw(GameObject go, Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return go.m_Transform;
            Component c;
            try { c = CreateComponentInstance(go, type); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            go.m_Components.Add(c);
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                int order = ExecutionOrder(type);
                int idx = s_Behaviours.Count;
                if (order != 0)
                {
                    idx = 0;
                    while (idx < s_Behaviours.Count && ExecutionOrder(s_Behaviours[idx].GetType()) <= order) idx++;
                }
                s_Behaviours.Insert(idx, b);
            }
            return c;
        }

        static void ReplaceWithRectTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            RectTransform rt = (RectTransform)CreateComponentInstance(go, typeof(RectTransform));
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                int i = old.m_Parent.m_Children.IndexOf(old);
                old.m_Parent.m_Children[i] = rt;
            }
            rt.m_Children = old.m_Children;
            foreach (Transform child in rt.m_Children) child.m_Parent = rt;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.SetLocalPos(old.m_LocalPosition);
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
        }

        internal static IEnumerable<GameObject> AllGameObjectsSnapshot() { return s_AllObjects.ToArray(); }

        internal static SceneData SceneOf(GameObject go)
        {
            return go.m_Transform.root.gameObject.m_Scene;
        }

        internal static List<GameObject> RootsInOrder()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (SceneData sd in SceneTable.LoadedWithDontDestroy())
                foreach (GameObject go in s_AllObjects)
                    if (go.m_Transform.m_Parent == null && !go.m_Destroyed && go.m_Scene == sd) roots.Add(go);
            return roots;
        }

        internal static List<GameObject> RootsOf(SceneData sd)
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in s_AllObjects)
                if (go.m_Transform.m_Parent == null && !go.m_Destroyed && go.m_Scene == sd) roots.Add(go);
            return roots;
        }

        internal static GameObject FindActive(string nameOrPath)
        {
            if (string.IsNullOrEmpty(nameOrPath)) return null;
            bool anchored = nameOrPath.StartsWith("/");
            string[] parts = nameOrPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            string last = parts[parts.Length - 1];
            Queue<GameObject> queue = new Queue<GameObject>(RootsInOrder());
            while (queue.Count > 0)
            {
                GameObject go = queue.Dequeue();
                if (!go.activeInHierarchy) continue;
                if (go.name == last && PathMatches(go, parts, anchored)) return go;
                foreach (Transform c in go.m_Transform.m_Children) queue.Enqueue(c.gameObject);
            }
            return null;
        }

        static bool PathMatches(GameObject go, string[] parts, bool anchored)
        {
            Transform t = go.m_Transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.name != parts[i]) return false;
                t = t.m_Parent;
            }
            return !anchored || t == null;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            List<Object> res = new List<Object>();
            bool wantGo = type == typeof(GameObject);
            foreach (GameObject go in RootsInOrder())
                CollectObjects(go, type, wantGo, includeInactive, res);
            return res;
        }
        static void CollectObjects(GameObject go, Type type, bool wantGo, bool includeInactive, List<Object> res)
        {
            if (go.m_Destroyed || IsAssetRoot(go)) return;
            if (includeInactive || go.activeInHierarchy)
            {
                if (wantGo) res.Add(go);
                else if (type == typeof(Object)) { res.Add(go); res.AddRange(go.m_Components); }
                else foreach (Component c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) res.Add(c);
            }
            else return;
            foreach (Transform c in go.m_Transform.m_Children.ToArray()) CollectObjects(c.gameObject, type, wantGo, includeInactive, res);
        }

        internal static bool SendMessageTo(GameObject go, string methodName, object value)
        {
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || !(c is MonoBehaviour)) continue;
                if (MessageCache.Send(c, methodName, value)) received = true;
            }
            return received;
        }

        // ---------------- lifecycle ----------------
        internal static void AwakeAndEnable(Behaviour b)
        {
            if (b.m_Destroyed || b.m_GameObject == null || !b.m_GameObject.activeInHierarchy) return;
            if (!b.m_Awoken)
            {
                if (s_DeferAwake) return;
                b.m_Awoken = true;
                MessageCache.Call(b, "Awake");
                if (b.m_Destroyed || !b.m_GameObject.activeInHierarchy) return;
            }
            if (b.m_Enabled && !b.m_EnableCalled)
            {
                b.m_EnableCalled = true;
                MessageCache.Call(b, "OnEnable");
                QueueStart(b);
            }
        }

        static void Disable(Behaviour b)
        {
            if (!b.m_EnableCalled) return;
            b.m_EnableCalled = false;
            MessageCache.Call(b, "OnDisable");
        }

        static void QueueStart(Behaviour b)
        {
            if (b.m_Started || b.m_StartQueued) return;
            b.m_StartQueued = true;
            s_PendingStart.Add(b);
        }

        static void RunStarts()
        {
            int guard = 0;
            while (s_PendingStart.Count > 0 && guard++ < 100)
            {
                Behaviour[] list = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (Behaviour b in list)
                {
                    b.m_StartQueued = false;
                    if (b.m_Started || b.m_Destroyed || !b.isActiveAndEnabled) continue;
                    b.m_Started = true;
                    object r = MessageCache.Call(b, "Start");
                    System.Collections.IEnumerator e = r as System.Collections.IEnumerator;
                    MonoBehaviour mb = b as MonoBehaviour;
                    if (e != null && mb != null && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) CoroutineRunner.Start(mb, e, "Start");
                }
            }
        }

        static void CallOnAll(string message)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Started || b.m_Destroyed || !b.m_Enabled || !b.m_EnableCalled) continue;
                MethodInfo m = MessageCache.Find(b.GetType(), message, 0);
                if (m == null) continue;
                MessageCache.Invoke(m, b, null);
            }
        }

        internal static void BroadcastApplicationMessage(string message, object arg)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Destroyed || !(b is MonoBehaviour)) continue;
                MethodInfo m = MessageCache.Find(b.GetType(), message, arg == null ? 0 : 1);
                if (m == null) continue;
                MessageCache.Invoke(m, b, arg == null ? null : new[] { arg });
            }
        }

        internal static void OnActiveInHierarchyChanged(GameObject go, bool nowActive)
        {
            if (nowActive) ActivateWalk(go);
            else DeactivateWalk(go);
        }
        static void ActivateWalk(GameObject go)
        {
            if (go.m_Destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null) AwakeAndEnable(b);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) ActivateWalk(child.gameObject);
        }
        static void DeactivateWalk(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null) continue;
                Disable(b);
                MonoBehaviour mb = b as MonoBehaviour;
                if (mb != null) CoroutineRunner.StopAll(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) DeactivateWalk(child.gameObject);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (b.m_Destroyed || b.m_GameObject == null || !b.m_GameObject.activeInHierarchy) return;
            if (b.m_Enabled) AwakeAndEnable(b);
            else Disable(b);
        }

        internal static void RunScriptableObjectCreated(ScriptableObject so)
        {
            MessageCache.Call(so, "Awake");
            MessageCache.Call(so, "OnEnable");
        }

        // ---------------- hierarchy ----------------
        internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
        {
            if (t.m_Destroyed) return;
            if (parent != null && parent.m_Destroyed) parent = null;
            if (parent == (object)t.m_Parent) return;
            if (parent != null && parent.IsChildOf(t))
            {
                Debug.LogError("Cannot set the parent of " + t.name + " to one of its children.");
                return;
            }
            GameObject go = t.gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 wp = t.position;
            Quaternion wr = t.rotation;
            Vector3 ws = t.lossyScale;
            SceneData oldScene = SceneOf(go);
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            t.m_Parent = parent;
            if (parent != null) parent.m_Children.Add(t);
            else
            {
                go.m_Scene = oldScene;
                s_AllObjects.Remove(go);
                s_AllObjects.Add(go);
            }
            if (worldPositionStays)
            {
                t.position = wp;
                t.rotation = wr;
                if (parent == null) t.m_LocalScale = ws;
                else
                {
                    Vector3 ps = parent.lossyScale;
                    t.m_LocalScale = new Vector3(ps.x != 0 ? ws.x / ps.x : ws.x, ps.y != 0 ? ws.y / ps.y : ws.y, ps.z != 0 ? ws.z / ps.z : ws.z);
                }
            }
            t.hasChanged = true;
            bool nowActive = go.activeInHierarchy;
            if (wasActive != nowActive) OnActiveInHierarchyChanged(go, nowActive);
            // Only the moved object's own MonoBehaviours are told, through
            // OnTransformParentChanged; Unity also sends OnTransformChildrenChanged to the old and
            // new parent, which this method does not.
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour && !c.m_Destroyed) MessageCache.Call(c, "OnTransformParentChanged");
        }

        internal static int GetSiblingIndex(Transform t)
        {
            if (t.m_Parent != null) return t.m_Parent.m_Children.IndexOf(t);
            return RootsOf(SceneOf(t.gameObject)).IndexOf(t.gameObject);
        }

        internal static void SetSiblingIndex(Transform t, int index)
        {
            if (t.m_Parent != null)
            {
                List<Transform> list = t.m_Parent.m_Children;
                list.Remove(t);
                if (index < 0) index = 0;
                if (index > list.Count) index = list.Count;
                list.Insert(index, t);
                return;
            }
            GameObject go = t.gameObject;
            List<GameObject> roots = RootsOf(SceneOf(go));
            roots.Remove(go);
            s_AllObjects.Remove(go);
            if (index < 0) index = 0;
            if (index >= roots.Count) s_AllObjects.Add(go);
            else s_AllObjects.Insert(s_AllObjects.IndexOf(roots[index]), go);
        }

        internal static void MarkDontDestroyOnLoad(GameObject go)
        {
            // Given a child, this marks its root for DontDestroyOnLoad without any message; Unity
            // logs a warning that DontDestroyOnLoad only works for root GameObjects or components
            // on root GameObjects.
            GameObject root = go.m_Transform.root.gameObject;
            root.m_Scene = SceneTable.DontDestroyScene;
        }

        // ---------------- destroy ----------------
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj.m_Destroyed) return;
            if (t > 0f)
            {
                s_TimedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
                return;
            }
            if (obj.m_DestroyPending) return;
            obj.m_DestroyPending = true;
            s_DestroyQueue.Add(obj);
        }

        static void ProcessDestroys()
        {
            if (s_TimedDestroys.Count > 0)
            {
                foreach (var kv in s_TimedDestroys.ToArray())
                    if (Time.time >= kv.Value)
                    {
                        s_TimedDestroys.Remove(kv);
                        if (!kv.Key.m_DestroyPending && !kv.Key.m_Destroyed) { kv.Key.m_DestroyPending = true; s_DestroyQueue.Add(kv.Key); }
                    }
            }
            int guard = 0;
            while (s_DestroyQueue.Count > 0 && guard++ < 100)
            {
                Object[] list = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null || obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null) { DestroyGameObject(go); return; }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform && c.m_GameObject != null && c.m_GameObject.m_Transform == c)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    c.m_DestroyPending = false;
                    return;
                }
                DestroyComponent(c);
                return;
            }
            // Other objects, such as a ScriptableObject, get only OnDestroy here; Unity also calls
            // a ScriptableObject's OnDisable when it is destroyed.
            obj.m_Destroyed = true;
            MessageCache.Call(obj, "OnDestroy");
        }

        static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                if (c.m_GameObject != null && c.m_GameObject.activeInHierarchy) Disable(b);
                if (b.m_Awoken) MessageCache.Call(b, "OnDestroy");
                s_Behaviours.Remove(b);
                MonoBehaviour mb = b as MonoBehaviour;
                if (mb != null) { CoroutineRunner.StopAll(mb); InvokeRunner.Cancel(mb, null); }
            }
            c.m_Destroyed = true;
            if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
        }

        static readonly HashSet<GameObject> s_Destroying = new HashSet<GameObject>();

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed || s_Destroying.Contains(go)) return;
            if (go.activeInHierarchy) DeactivateWalk(go);
            if (go.m_Destroyed) return;
            Transform parent = go.m_Transform.m_Parent;
            DestroyWalk(go);
            if (parent != null) parent.m_Children.Remove(go.m_Transform);
        }

        static void DestroyWalk(GameObject go)
        {
            if (go.m_Destroyed || s_Destroying.Contains(go)) return;
            s_Destroying.Add(go);
            try
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && !b.m_Destroyed)
                    {
                        if (b.m_Awoken) MessageCache.Call(b, "OnDestroy");
                        s_Behaviours.Remove(b);
                        MonoBehaviour mb = b as MonoBehaviour;
                        if (mb != null) { CoroutineRunner.StopAll(mb); InvokeRunner.Cancel(mb, null); }
                    }
                }
                foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyWalk(child.gameObject);
                foreach (Component c in go.m_Components.ToArray()) c.m_Destroyed = true;
                go.m_Destroyed = true;
                s_AllObjects.Remove(go);
            }
            finally
            {
                s_Destroying.Remove(go);
            }
        }

        // ---------------- main thread ----------------
        static void DrainMainThreadQueue()
        {
            Action a;
            int n = 0;
            while (n++ < 10000 && s_MainThreadQueue.TryDequeue(out a))
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void Output(string line)
        {
            Console.Out.WriteLine(line);
            Console.Out.Flush();
        }
    }
}
