// Stand-in for the Unity engine: SceneManager, Scene, AsyncOperation over the player's scene table.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal volatile bool m_IsDone;
        internal float m_Progress;
        bool m_AllowSceneActivation = true;
        Action<AsyncOperation> m_Completed;

        public AsyncOperation() { }

        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_IsDone ? 1f : m_Progress; } }
        /// <summary>
        /// Priority is only stored in this stub and never orders the queued loads, unlike Unity,
        /// which uses it to order pending async operations.
        /// </summary>
        public int priority { get; set; }
        public bool allowSceneActivation { get { return m_AllowSceneActivation; } set { m_AllowSceneActivation = value; } }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_IsDone) { Engine.RunOnMainThread(() => value(this)); return; }
                m_Completed += value;
            }
            remove { m_Completed -= value; }
        }

        // Marks the operation done; the completed event runs on the main thread.
        internal void SetDone()
        {
            if (m_IsDone) return;
            m_Progress = 1f;
            m_IsDone = true;
            Action<AsyncOperation> c = m_Completed;
            m_Completed = null;
            if (c != null)
            {
                if (Engine.IsMainThread) { try { c(this); } catch (Exception e) { Debug.LogException(e); } }
                else Engine.RunOnMainThread(() => c(this));
            }
        }

        internal static AsyncOperation Completed()
        {
            AsyncOperation op = new AsyncOperation();
            op.SetDone();
            return op;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public enum LocalPhysicsMode { None = 0, Physics2D = 1, Physics3D = 2 }
    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    public struct LoadSceneParameters
    {
        public LoadSceneMode loadSceneMode { get; set; }
        public LocalPhysicsMode localPhysicsMode { get; set; }
        public LoadSceneParameters(LoadSceneMode mode) { loadSceneMode = mode; localPhysicsMode = LocalPhysicsMode.None; }
    }

    internal class SceneData
    {
        static int s_NextHandle;
        internal readonly int handle = ++s_NextHandle;
        internal string name;
        internal int buildIndex;
        internal bool isLoaded;
        internal SceneData(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }

    public struct Scene : IEquatable<Scene>
    {
        internal SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }

        public int handle { get { return m_Data != null ? m_Data.handle : 0; } }
        public string name { get { return m_Data != null ? m_Data.name : null; } set { if (m_Data != null) m_Data.name = value; } }
        /// <summary>
        /// This stub builds the path from the scene name under Assets/Scenes, unlike Unity, which
        /// returns the scene's real asset path.
        /// </summary>
        public string path { get { return m_Data != null && m_Data.buildIndex >= 0 ? "Assets/Scenes/" + m_Data.name + ".unity" : ""; } }
        public int buildIndex { get { return m_Data != null ? m_Data.buildIndex : -1; } }
        public bool isLoaded { get { return m_Data != null && m_Data.isLoaded; } }
        public bool isDirty { get { return false; } }
        public bool isSubScene { get { return false; } set { } }
        public int rootCount { get { return m_Data != null ? Engine.RootsOf(m_Data).Count : 0; } }
        public bool IsValid() { return m_Data != null; }
        public GameObject[] GetRootGameObjects() { return m_Data != null ? Engine.RootsOf(m_Data).ToArray() : new GameObject[0]; }
        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            if (m_Data != null) rootGameObjects.AddRange(Engine.RootsOf(m_Data));
        }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Data == rhs.m_Data; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Data != rhs.m_Data; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Data == m_Data; }
        public bool Equals(Scene other) { return other.m_Data == m_Data; }
        public override int GetHashCode() { return handle; }
    }

    public class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

        internal static void RaiseLoaded(Scene s, LoadSceneMode m) { if (sceneLoaded != null) sceneLoaded(s, m); }
        internal static void RaiseUnloaded(Scene s) { if (sceneUnloaded != null) sceneUnloaded(s); }
        internal static void RaiseActiveChanged(Scene a, Scene b) { if (activeSceneChanged != null) activeSceneChanged(a, b); }
        internal static void ClearEvents() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }

        public static int sceneCount { get { return SceneTable.LoadedCount; } }
        public static int sceneCountInBuildSettings { get { return SceneTable.Count; } }
        public static Scene GetActiveScene() { return new Scene(SceneTable.ActiveOrDefault()); }
        public static bool SetActiveScene(Scene scene) { return SceneTable.SetActive(scene.m_Data); }
        public static Scene GetSceneAt(int index) { return new Scene(SceneTable.LoadedAt(index)); }
        public static Scene GetSceneByBuildIndex(int buildIndex) { return new Scene(SceneTable.LoadedByIndex(buildIndex)); }
        public static Scene GetSceneByName(string name) { return new Scene(SceneTable.LoadedByName(name)); }
        /// <summary>
        /// This stub matches only the file name taken from the path, so two scenes with the same
        /// name in different folders cannot be told apart, unlike Unity, which matches the full
        /// path.
        /// </summary>
        public static Scene GetSceneByPath(string scenePath) { return new Scene(SceneTable.LoadedByName(System.IO.Path.GetFileNameWithoutExtension(scenePath ?? ""))); }
        [Obsolete("use sceneCount")]
        public static Scene[] GetAllScenes()
        {
            Scene[] res = new Scene[sceneCount];
            for (int i = 0; i < res.Length; i++) res[i] = GetSceneAt(i);
            return res;
        }
        public static Scene CreateScene(string sceneName) { return new Scene(SceneTable.CreateEmpty(sceneName)); }
        /// <summary>
        /// The physics mode in the parameters is ignored in this stub, unlike Unity, which creates
        /// a local physics scene when one is asked for.
        /// </summary>
        public static Scene CreateScene(string sceneName, CreateSceneParameters parameters) { return CreateScene(sceneName); }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { SceneTable.Request(sceneBuildIndex, null, mode, false); }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { SceneTable.Request(-1, sceneName, mode, false); }
        /// <summary>
        /// This stub returns an invalid default Scene here (handle 0, IsValid false), unlike Unity,
        /// which returns the scene being loaded.
        /// </summary>
        public static Scene LoadScene(string sceneName, LoadSceneParameters parameters) { LoadScene(sceneName, parameters.loadSceneMode); return new Scene(); }
        public static Scene LoadScene(int sceneBuildIndex, LoadSceneParameters parameters) { LoadScene(sceneBuildIndex, parameters.loadSceneMode); return new Scene(); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return SceneTable.Request(sceneBuildIndex, null, mode, true); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return SceneTable.Request(-1, sceneName, mode, true); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneParameters parameters) { return LoadSceneAsync(sceneName, parameters.loadSceneMode); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneParameters parameters) { return LoadSceneAsync(sceneBuildIndex, parameters.loadSceneMode); }
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return SceneTable.Unload(SceneTable.LoadedByIndex(sceneBuildIndex)); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return SceneTable.Unload(SceneTable.LoadedByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { return SceneTable.Unload(scene.m_Data); }
        /// <summary>
        /// The options are ignored in this stub, unlike Unity, which honours
        /// UnloadAllEmbeddedSceneObjects.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options) { return SceneTable.Unload(scene.m_Data); }
        [Obsolete("use UnloadSceneAsync")]
        public static bool UnloadScene(int sceneBuildIndex) { SceneTable.Unload(SceneTable.LoadedByIndex(sceneBuildIndex)); return true; }
        [Obsolete("use UnloadSceneAsync")]
        public static bool UnloadScene(string sceneName) { SceneTable.Unload(SceneTable.LoadedByName(sceneName)); return true; }
        [Obsolete("use UnloadSceneAsync")]
        public static bool UnloadScene(Scene scene) { SceneTable.Unload(scene.m_Data); return true; }
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go == null || scene.m_Data == null) return;
            if (go.transform.parent != null) { Debug.LogError("Gameobject is not a root in a scene"); return; }
            go.m_Scene = scene.m_Data;
        }
        public static void MergeScenes(Scene sourceScene, Scene destinationScene)
        {
            foreach (GameObject go in sourceScene.GetRootGameObjects()) go.m_Scene = destinationScene.m_Data;
            SceneTable.Unload(sourceScene.m_Data);
        }
    }

    public struct CreateSceneParameters
    {
        public LocalPhysicsMode localPhysicsMode { get; set; }
        public CreateSceneParameters(LocalPhysicsMode physicsMode) { localPhysicsMode = physicsMode; }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            string n = SceneTable.NameOf(buildIndex);
            // This stub builds the path from the registered name under Assets/Scenes, unlike
            // Unity, which returns the path stored in the build settings.
            return n == null ? "" : "Assets/Scenes/" + n + ".unity";
        }
        public static int GetBuildIndexByScenePath(string scenePath)
        {
            // This stub looks up only the file name, with a case-insensitive fallback, unlike
            // Unity, which matches the scene path from the build settings.
            return SceneTable.IndexOf(System.IO.Path.GetFileNameWithoutExtension(scenePath ?? ""));
        }
    }
}

namespace UnityEngine.StandIn
{
    using UnityEngine.SceneManagement;

    internal static class SceneTable
    {
        class Entry { public int index; public string name; public Action setup; }
        class Pending { public Entry entry; public LoadSceneMode mode; public AsyncOperation op; public int frames; }

        static readonly SortedDictionary<int, Entry> s_Table = new SortedDictionary<int, Entry>();
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static readonly List<Pending> s_Pending = new List<Pending>();
        static SceneData s_Active;
        static SceneData s_Default;
        internal static readonly SceneData DontDestroyScene = new SceneData("DontDestroyOnLoad", -1) { isLoaded = true };

        internal static void Register(int index, string name, Action setup)
        {
            s_Table[index] = new Entry { index = index, name = name, setup = setup };
        }
        internal static void Reset()
        {
            s_Table.Clear();
            s_Loaded.Clear();
            s_Pending.Clear();
            s_Active = null;
            s_Default = null;
            SceneManager.ClearEvents();
        }
        internal static int Count { get { return s_Table.Count; } }
        internal static bool Has(int index) { return s_Table.ContainsKey(index); }
        internal static bool Has(string name) { return Lookup(-1, name) != null; }
        internal static string NameOf(int index) { Entry e; return s_Table.TryGetValue(index, out e) ? e.name : null; }
        internal static int IndexOf(string name) { Entry e = Lookup(-1, name); return e != null ? e.index : -1; }

        static Entry Lookup(int index, string name)
        {
            if (name == null)
            {
                Entry e;
                return s_Table.TryGetValue(index, out e) ? e : null;
            }
            string n = System.IO.Path.GetFileNameWithoutExtension(name);
            foreach (Entry e in s_Table.Values) if (e.name == n || e.name == name) return e;
            foreach (Entry e in s_Table.Values) if (string.Equals(e.name, n, StringComparison.OrdinalIgnoreCase)) return e;
            return null;
        }

        internal static SceneData ActiveOrDefault()
        {
            if (s_Active != null) return s_Active;
            if (s_Default == null)
            {
                s_Default = new SceneData("", -1) { isLoaded = true };
                s_Loaded.Add(s_Default);
                s_Active = s_Default;
            }
            return s_Default;
        }

        internal static IEnumerable<SceneData> LoadedWithDontDestroy()
        {
            List<SceneData> res = new List<SceneData>();
            if (s_Active != null) res.Add(s_Active);
            foreach (SceneData s in s_Loaded) if (s != s_Active) res.Add(s);
            res.Add(DontDestroyScene);
            return res;
        }
        internal static int LoadedCount { get { return s_Loaded.Count; } }
        internal static SceneData LoadedAt(int i) { return i >= 0 && i < s_Loaded.Count ? s_Loaded[i] : null; }
        internal static SceneData LoadedByIndex(int index)
        {
            foreach (SceneData s in s_Loaded) if (s.buildIndex == index) return s;
            return null;
        }
        internal static SceneData LoadedByName(string name)
        {
            foreach (SceneData s in s_Loaded) if (s.name == name) return s;
            return null;
        }
        internal static SceneData CreateEmpty(string name)
        {
            SceneData sd = new SceneData(name, -1) { isLoaded = true };
            s_Loaded.Add(sd);
            return sd;
        }
        internal static bool SetActive(SceneData sd)
        {
            if (sd == null || !sd.isLoaded || !s_Loaded.Contains(sd)) return false;
            if (sd == s_Active) return true;
            SceneData old = s_Active;
            s_Active = sd;
            Engine.Output("[scene] " + sd.name);
            SceneManager.RaiseActiveChanged(new Scene(old), new Scene(sd));
            return true;
        }

        internal static AsyncOperation Request(int index, string name, LoadSceneMode mode, bool async)
        {
            Entry e = Lookup(index, name);
            if (e == null)
            {
                string what = name != null ? "'" + name + "'" : "with build index " + index;
                Debug.LogError("Scene " + what + " couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            Pending p = new Pending { entry = e, mode = mode, op = async ? new AsyncOperation() : null };
            s_Pending.Add(p);
            return p.op;
        }

        internal static void ProcessPending()
        {
            if (s_Pending.Count == 0) return;
            foreach (Pending p in s_Pending.ToArray())
            {
                if (!s_Pending.Contains(p)) continue;
                if (p.op != null)
                {
                    p.frames++;
                    p.op.m_Progress = Math.Min(0.9f, p.frames * 0.45f);
                    if (p.frames < 2 || !p.op.allowSceneActivation) continue;
                }
                s_Pending.Remove(p);
                Load(p.entry, p.mode);
                if (p.op != null) p.op.SetDone();
                if (p.mode == LoadSceneMode.Single) break;
            }
        }

        static void Load(Entry e, LoadSceneMode mode)
        {
            SceneData old = s_Active;
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData sd in s_Loaded.ToArray())
                {
                    foreach (GameObject root in Engine.RootsOf(sd)) Engine.DestroyNow(root);
                    sd.isLoaded = false;
                    s_Loaded.Remove(sd);
                    if (sd != s_Default) SceneManager.RaiseUnloaded(new Scene(sd));
                }
                s_Default = null;
            }
            SceneData scene = new SceneData(e.name, e.index) { isLoaded = true };
            s_Loaded.Add(scene);
            if (mode == LoadSceneMode.Single)
            {
                s_Active = scene;
                Time.OnLevelLoaded();
                Engine.Output("[scene] " + e.name);
            }

            bool nested = Engine.s_DeferAwake;
            List<Component> prevCreated = Engine.s_SetupCreated;
            HashSet<Component> prevFilled = Engine.s_Filled;
            SceneData prevScene = Engine.s_SceneForNew;
            Engine.BeginDefer();
            Engine.s_SceneForNew = scene;
            try
            {
                if (e.setup != null) e.setup();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            Engine.s_SceneForNew = prevScene;
            if (nested)
            {
                // a load requested while another setup runs: keep deferring under the outer setup
                List<Component> created = Engine.s_SetupCreated;
                Engine.s_SetupCreated = prevCreated;
                Engine.s_Filled = prevFilled;
                if (prevCreated != null) prevCreated.AddRange(created);
            }
            else Engine.EndDefer(true);

            if (mode == LoadSceneMode.Single) SceneManager.RaiseActiveChanged(new Scene(old), new Scene(scene));
            SceneManager.RaiseLoaded(new Scene(scene), mode);
        }

        internal static AsyncOperation Unload(SceneData sd)
        {
            if (sd == null || !s_Loaded.Contains(sd)) return null;
            if (s_Loaded.Count == 1) { Debug.LogWarning("Unloading the last loaded scene is not supported."); return null; }
            AsyncOperation op = new AsyncOperation();
            Engine.RunOnMainThread(() =>
            {
                foreach (GameObject root in Engine.RootsOf(sd)) Engine.DestroyNow(root);
                sd.isLoaded = false;
                s_Loaded.Remove(sd);
                if (s_Active == sd) SetActive(s_Loaded[0]);
                SceneManager.RaiseUnloaded(new Scene(sd));
                op.SetDone();
            });
            return op;
        }
    }
}
