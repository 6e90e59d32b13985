// Stand-in for the Unity engine: Hash128, AssetBundle (plain files: {"scenes":[...]}, {"assets":[...]} or empty), Caching over a folder, Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    [Serializable]
    public struct Hash128 : IComparable, IComparable<Hash128>, IEquatable<Hash128>
    {
        uint m_u32_0, m_u32_1, m_u32_2, m_u32_3;

        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { m_u32_0 = u32_0; m_u32_1 = u32_1; m_u32_2 = u32_2; m_u32_3 = u32_3; }
        public Hash128(ulong u64_0, ulong u64_1)
        {
            m_u32_0 = (uint)u64_0; m_u32_1 = (uint)(u64_0 >> 32); m_u32_2 = (uint)u64_1; m_u32_3 = (uint)(u64_1 >> 32);
        }

        public bool isValid { get { return m_u32_0 != 0 || m_u32_1 != 0 || m_u32_2 != 0 || m_u32_3 != 0; } }

        byte[] Bytes()
        {
            byte[] b = new byte[16];
            BitConverter.GetBytes(m_u32_0).CopyTo(b, 0);
            BitConverter.GetBytes(m_u32_1).CopyTo(b, 4);
            BitConverter.GetBytes(m_u32_2).CopyTo(b, 8);
            BitConverter.GetBytes(m_u32_3).CopyTo(b, 12);
            return b;
        }
        static Hash128 FromBytes(byte[] b)
        {
            return new Hash128(BitConverter.ToUInt32(b, 0), BitConverter.ToUInt32(b, 4), BitConverter.ToUInt32(b, 8), BitConverter.ToUInt32(b, 12));
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(32);
            foreach (byte x in Bytes()) sb.Append(x.ToString("x2"));
            return sb.ToString();
        }
        public static Hash128 Parse(string hashString)
        {
            byte[] b = new byte[16];
            if (hashString != null)
            {
                string s = hashString.Trim();
                for (int i = 0; i < 16 && i * 2 + 1 < s.Length; i++)
                {
                    byte v;
                    if (byte.TryParse(s.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber, null, out v)) b[i] = v;
                }
            }
            return FromBytes(b);
        }
        /// <summary>
        /// The hash is the MD5 of the UTF-8 bytes, so the value for an input differs from the one
        /// Unity computes, and Append rehashes the hex text plus the new data instead.
        /// </summary>
        public static Hash128 Compute(string data)
        {
            using (MD5 md5 = MD5.Create()) return FromBytes(md5.ComputeHash(Encoding.UTF8.GetBytes(data ?? "")));
        }
        public static Hash128 Compute(byte[] data)
        {
            using (MD5 md5 = MD5.Create()) return FromBytes(md5.ComputeHash(data ?? new byte[0]));
        }
        public static Hash128 Compute(int val) { return Compute(BitConverter.GetBytes(val)); }
        public static Hash128 Compute(float val) { return Compute(BitConverter.GetBytes(val)); }
        public void Append(string data) { this = Compute(ToString() + (data ?? "")); }
        public void Append(int val) { Append(val.ToString()); }

        public bool Equals(Hash128 obj) { return m_u32_0 == obj.m_u32_0 && m_u32_1 == obj.m_u32_1 && m_u32_2 == obj.m_u32_2 && m_u32_3 == obj.m_u32_3; }
        public override bool Equals(object obj) { return obj is Hash128 && Equals((Hash128)obj); }
        public override int GetHashCode() { return (int)(m_u32_0 ^ m_u32_1 ^ m_u32_2 ^ m_u32_3); }
        public int CompareTo(Hash128 rhs) { return string.CompareOrdinal(ToString(), rhs.ToString()); }
        public int CompareTo(object obj) { return obj is Hash128 ? CompareTo((Hash128)obj) : 1; }
        public static bool operator ==(Hash128 hash1, Hash128 hash2) { return hash1.Equals(hash2); }
        public static bool operator !=(Hash128 hash1, Hash128 hash2) { return !hash1.Equals(hash2); }
        public static bool operator <(Hash128 x, Hash128 y) { return x.CompareTo(y) < 0; }
        public static bool operator >(Hash128 x, Hash128 y) { return x.CompareTo(y) > 0; }
    }

    public struct CachedAssetBundle
    {
        public CachedAssetBundle(string name, Hash128 hash) { this.name = name; this.hash = hash; }
        public string name { get; set; }
        public Hash128 hash { get; set; }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }

    public class AssetBundleRequest : ResourceRequest
    {
        internal Object[] m_All = new Object[0];
        public Object[] allAssets { get { return m_All; } }
    }

    public class AssetBundleManifest : Object
    {
        /// <summary>
        /// Gives no bundles and no dependencies, and GetAssetBundleHash hashes the name, whereas
        /// Unity reads all of these from the built manifest.
        /// </summary>
        public string[] GetAllAssetBundles() { return new string[0]; }
        public string[] GetAllAssetBundlesWithVariant() { return new string[0]; }
        public Hash128 GetAssetBundleHash(string assetBundleName) { return Hash128.Compute(assetBundleName); }
        public string[] GetDirectDependencies(string assetBundleName) { return new string[0]; }
        public string[] GetAllDependencies(string assetBundleName) { return new string[0]; }
    }

    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        string[] m_Scenes = new string[0];
        string[] m_Assets = new string[0];
        string m_Source;

        AssetBundle() { }

        internal static AssetBundle FromBytes(byte[] bytes, string name, string source)
        {
            if (source != null)
            {
                lock (s_Loaded)
                    foreach (AssetBundle b in s_Loaded)
                        if (b.m_Source == source && !b.m_Destroyed)
                        {
                            Debug.LogError("The AssetBundle '" + source + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                            return null;
                        }
            }
            AssetBundle ab = new AssetBundle();
            ab.name = name ?? "";
            ab.m_Source = source;
            ab.m_Scenes = ParseNames(bytes, "scenes");
            ab.m_Assets = ParseNames(bytes, "assets");
            lock (s_Loaded) s_Loaded.Add(ab);
            return ab;
        }

        // A bundle file here is {"scenes":[...]} (a scene bundle) or {"assets":[...]} (the names of its prefabs).
        static string[] ParseNames(byte[] bytes, string key)
        {
            if (bytes == null || bytes.Length == 0) return new string[0];
            try
            {
                string text = Encoding.UTF8.GetString(bytes).Trim();
                if (!text.StartsWith("{")) return new string[0];
                using (JsonDocument doc = JsonDocument.Parse(text))
                {
                    JsonElement scenes;
                    if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty(key, out scenes) && scenes.ValueKind == JsonValueKind.Array)
                    {
                        List<string> res = new List<string>();
                        foreach (JsonElement e in scenes.EnumerateArray())
                            if (e.ValueKind == JsonValueKind.String) res.Add(e.GetString());
                        return res.ToArray();
                    }
                }
            }
            catch (Exception) { }
            return new string[0];
        }

        public bool isStreamedSceneAssetBundle { get { return m_Scenes.Length > 0; } }
        public string[] GetAllScenePaths()
        {
            string[] res = new string[m_Scenes.Length];
            for (int i = 0; i < res.Length; i++) res[i] = m_Scenes[i].Contains("/") ? m_Scenes[i] : "Assets/Scenes/" + m_Scenes[i] + ".unity";
            return res;
        }
        public string[] GetAllAssetNames() { return (string[])m_Assets.Clone(); }
        /// <summary>
        /// True for any name on a non-scene bundle, while Unity answers whether the bundle holds
        /// that asset.
        /// </summary>
        public bool Contains(string name) { return !isStreamedSceneAssetBundle; }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type)
        {
            if (name == null) throw new NullReferenceException("The input asset name cannot be null.");
            if (isStreamedSceneAssetBundle) { Debug.LogError("This method cannot be used on a streamed scene AssetBundle."); return null; }
            // Any name gives a blank asset from Resources, even one not in the bundle's asset
            // list, whereas Unity returns null for an asset the bundle lacks.
            Object asset = Resources.BlankAsset(this.name + "/" + name, type == typeof(Object) ? typeof(GameObject) : type);
            if (asset != null && BundleAssets.Loaded != null) BundleAssets.Loaded(name, asset);
            return asset;
        }
        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest r = new AssetBundleRequest();
            Object a = LoadAsset(name, type);
            r.m_Asset = a;
            r.m_All = a != null ? new[] { a } : new Object[0];
            Engine.RunOnMainThread(r.SetDone);
            return r;
        }
        public Object[] LoadAssetWithSubAssets(string name) { Object a = LoadAsset(name); return a != null ? new[] { a } : new Object[0]; }
        public T[] LoadAssetWithSubAssets<T>(string name) where T : Object { T a = LoadAsset<T>(name); return a != null ? new[] { a } : new T[0]; }
        /// <summary>
        /// These give empty arrays, and LoadAllAssetsAsync completes with none, while Unity loads
        /// every asset in the bundle.
        /// </summary>
        public Object[] LoadAllAssets() { return new Object[0]; }
        public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }
        public Object[] LoadAllAssets(Type type) { return new Object[0]; }
        public AssetBundleRequest LoadAllAssetsAsync()
        {
            AssetBundleRequest r = new AssetBundleRequest();
            Engine.RunOnMainThread(r.SetDone);
            return r;
        }
        public AssetBundleRequest LoadAllAssetsAsync<T>() { return LoadAllAssetsAsync(); }
        public AssetBundleRequest LoadAllAssetsAsync(Type type) { return LoadAllAssetsAsync(); }

        /// <summary>
        /// The flag is ignored and no object loaded from the bundle is destroyed, which Unity does
        /// when it is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            lock (s_Loaded) s_Loaded.Remove(this);
            m_Destroyed = true;
        }
        public AsyncOperation UnloadAsync(bool unloadAllLoadedObjects)
        {
            Unload(unloadAllLoadedObjects);
            return AsyncOperation.Completed();
        }
        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            lock (s_Loaded)
            {
                foreach (AssetBundle b in s_Loaded) b.m_Destroyed = true;
                s_Loaded.Clear();
            }
        }
        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles()
        {
            lock (s_Loaded) return s_Loaded.ToArray();
        }

        public static AssetBundle LoadFromFile(string path) { return LoadFromFile(path, 0u, 0ul); }
        public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path, crc, 0ul); }
        /// <summary>
        /// Here crc and offset are ignored, so the whole file is read without a checksum test,
        /// while Unity verifies the crc and starts reading at the offset.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            byte[] bytes;
            try { bytes = File.ReadAllBytes(path); }
            catch (Exception) { Debug.LogError("Unable to read header from archive file: " + path); return null; }
            return FromBytes(bytes, Path.GetFileNameWithoutExtension(path), Path.GetFullPath(path));
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return LoadFromFileAsync(path, 0u, 0ul); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) { return LoadFromFileAsync(path, crc, 0ul); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset)
        {
            AssetBundleCreateRequest r = new AssetBundleCreateRequest();
            Engine.RunOnMainThread(() => { r.assetBundle = LoadFromFile(path, crc, offset); r.SetDone(); });
            return r;
        }
        public static AssetBundle LoadFromMemory(byte[] binary) { return LoadFromMemory(binary, 0u); }
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc) { return FromBytes(binary, "", null); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return LoadFromMemoryAsync(binary, 0u); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc)
        {
            AssetBundleCreateRequest r = new AssetBundleCreateRequest();
            Engine.RunOnMainThread(() => { r.assetBundle = LoadFromMemory(binary, crc); r.SetDone(); });
            return r;
        }
        [Obsolete("use LoadFromMemory")]
        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { return LoadFromMemoryAsync(binary); }
        [Obsolete("use LoadFromMemory")]
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return LoadFromMemory(binary); }
        [Obsolete("use LoadFromFile")]
        public static AssetBundle CreateFromFile(string path) { return LoadFromFile(path); }
    }

    public struct Cache
    {
        internal int m_Handle;
        public bool valid { get { return m_Handle == 1; } }
        public bool ready { get { return true; } }
        public bool readOnly { get { return false; } }
        public string path { get { return Caching.Root; } }
        public int index { get { return 0; } }
        public long spaceFree { get { return maximumAvailableStorageSpace - spaceOccupied; } }
        public long maximumAvailableStorageSpace { get; set; }
        public long spaceOccupied { get { return Caching.Occupied(); } }
        public int expirationDelay { get; set; }
        public bool ClearCache() { return Caching.ClearCache(); }
        public bool ClearCache(int expiration) { return Caching.ClearCache(); }
        public static bool operator ==(Cache lhs, Cache rhs) { return lhs.m_Handle == rhs.m_Handle; }
        public static bool operator !=(Cache lhs, Cache rhs) { return lhs.m_Handle != rhs.m_Handle; }
        public override bool Equals(object other) { return other is Cache && ((Cache)other).m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public sealed class Caching
    {
        static readonly object s_Lock = new object();

        internal static string Root
        {
            get
            {
                string p = Path.Combine(Engine.s_DataDir, "Cache");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        internal static string BundleName(string url)
        {
            if (string.IsNullOrEmpty(url)) return "bundle";
            string u = url;
            int q = u.IndexOfAny(new[] { '?', '#' });
            if (q >= 0) u = u.Substring(0, q);
            string n = Path.GetFileName(u.TrimEnd('/'));
            foreach (char c in Path.GetInvalidFileNameChars()) n = n.Replace(c, '_');
            return n.Length == 0 ? "bundle" : n;
        }

        static string VersionDir(string bundleName, Hash128 hash) { return Path.Combine(Root, bundleName, hash.ToString()); }

        internal static string CachedFile(string url, Hash128 hash)
        {
            lock (s_Lock)
            {
                string f = Path.Combine(VersionDir(BundleName(url), hash), "__data");
                return File.Exists(f) ? f : null;
            }
        }

        internal static void Store(string url, Hash128 hash, byte[] bytes)
        {
            lock (s_Lock)
            {
                try
                {
                    string dir = VersionDir(BundleName(url), hash);
                    Directory.CreateDirectory(dir);
                    File.WriteAllBytes(Path.Combine(dir, "__data"), bytes);
                    File.WriteAllText(Path.Combine(dir, "__info"), url + "\n" + DateTime.UtcNow.ToString("o"));
                }
                catch (Exception e) { Debug.LogWarning("Caching: could not store " + url + ": " + e.Message); }
            }
        }

        internal static long Occupied()
        {
            long n = 0;
            try { foreach (string f in Directory.GetFiles(Root, "*", SearchOption.AllDirectories)) n += new FileInfo(f).Length; }
            catch { }
            return n;
        }

        public static bool ready { get { return true; } }
        public static bool compressionEnabled { get; set; } = true;
        [Obsolete("cache per Cache")]
        public static bool enabled { get { return true; } set { } }
        [Obsolete("use Cache.spaceFree")]
        public static long spaceFree { get { return maximumAvailableDiskSpace - Occupied(); } }
        [Obsolete("use Cache.spaceOccupied")]
        public static long spaceOccupied { get { return Occupied(); } }
        [Obsolete("use Cache.maximumAvailableStorageSpace")]
        public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;
        [Obsolete("use Cache.expirationDelay")]
        public static int expirationDelay { get; set; } = 150 * 24 * 3600;
        public static int cacheCount { get { return 1; } }
        /// <summary>
        /// Each call builds a new value with 4 GiB of space, so setting
        /// maximumAvailableStorageSpace or expirationDelay changes only that copy, while Unity
        /// keeps cache settings behind the handle.
        /// </summary>
        public static Cache defaultCache { get { Cache c = new Cache(); c.m_Handle = 1; c.maximumAvailableStorageSpace = 4L * 1024 * 1024 * 1024; return c; } }
        public static Cache currentCacheForWriting { get { return defaultCache; } set { } }
        public static Cache GetCacheAt(int cacheIndex) { return defaultCache; }
        public static Cache GetCacheByPath(string cachePath) { return defaultCache; }
        /// <summary>
        /// Any path gives the one folder cache back and RemoveCache always fails, whereas Unity
        /// adds or removes a cache at that path.
        /// </summary>
        public static Cache AddCache(string cachePath) { return defaultCache; }
        public static bool RemoveCache(Cache cache) { return false; }
        public static void GetAllCachePaths(List<string> cachePaths) { cachePaths.Clear(); cachePaths.Add(Root); }

        public static bool ClearCache()
        {
            lock (s_Lock)
            {
                try
                {
                    foreach (string d in Directory.GetDirectories(Root)) Directory.Delete(d, true);
                    foreach (string f in Directory.GetFiles(Root)) File.Delete(f);
                    return true;
                }
                catch (Exception) { return false; }
            }
        }
        /// <summary>
        /// The expiration is ignored and everything is removed, while Unity removes only entries
        /// unused for that many seconds.
        /// </summary>
        public static bool ClearCache(int expiration) { return ClearCache(); }
        [Obsolete("use ClearCache")]
        public static bool CleanCache() { return ClearCache(); }
        public static bool ClearAllCachedVersions(string assetBundleName)
        {
            lock (s_Lock)
            {
                string d = Path.Combine(Root, BundleName(assetBundleName));
                try { if (Directory.Exists(d)) Directory.Delete(d, true); return true; }
                catch (Exception) { return false; }
            }
        }
        public static bool ClearOtherCachedVersions(string assetBundleName, Hash128 hash)
        {
            lock (s_Lock)
            {
                string d = Path.Combine(Root, BundleName(assetBundleName));
                if (!Directory.Exists(d)) return true;
                try
                {
                    foreach (string v in Directory.GetDirectories(d))
                        if (Path.GetFileName(v) != hash.ToString()) Directory.Delete(v, true);
                    return true;
                }
                catch (Exception) { return false; }
            }
        }
        public static bool ClearCachedVersion(string assetBundleName, Hash128 hash)
        {
            lock (s_Lock)
            {
                string d = VersionDir(BundleName(assetBundleName), hash);
                try { if (Directory.Exists(d)) Directory.Delete(d, true); return true; }
                catch (Exception) { return false; }
            }
        }
        public static void GetCachedVersions(string assetBundleName, List<Hash128> outCachedVersions)
        {
            outCachedVersions.Clear();
            string d = Path.Combine(Root, BundleName(assetBundleName));
            if (!Directory.Exists(d)) return;
            foreach (string v in Directory.GetDirectories(d)) outCachedVersions.Add(Hash128.Parse(Path.GetFileName(v)));
        }
        public static bool IsVersionCached(string url, int version) { return IsVersionCached(url, new Hash128(0, 0, 0, (uint)version)); }
        public static bool IsVersionCached(string url, Hash128 hash) { return CachedFile(url, hash) != null; }
        public static bool IsVersionCached(CachedAssetBundle cachedBundle) { return CachedFile(cachedBundle.name, cachedBundle.hash) != null; }
        /// <summary>
        /// Only reports whether the version is cached and records no use, while Unity marks it as
        /// used to delay its expiry.
        /// </summary>
        public static bool MarkAsUsed(string url, int version) { return IsVersionCached(url, version); }
        public static bool MarkAsUsed(string url, Hash128 hash) { return IsVersionCached(url, hash); }
        public static void SetNoBackupFlag(string url, int version) { }
        public static void SetNoBackupFlag(string url, Hash128 hash) { }
        public static void ResetNoBackupFlag(string url, int version) { }
        public static void ResetNoBackupFlag(string url, Hash128 hash) { }
    }

    public sealed class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        internal static void Clear() { lock (s_Cache) s_Cache.Clear(); }

        static string FindFile(string path)
        {
            string dir = Path.Combine(Engine.s_DataDir, "Resources");
            string baseName = Path.Combine(dir, path.Replace('/', Path.DirectorySeparatorChar));
            try
            {
                string folder = Path.GetDirectoryName(baseName);
                if (!Directory.Exists(folder)) return null;
                foreach (string f in Directory.GetFiles(folder, Path.GetFileName(baseName) + ".*")) return f;
            }
            catch { }
            return null;
        }

        // The blank asset of the asked type named after the path; the same object for the same path and type, like Unity.
        internal static Object BlankAsset(string path, Type type)
        {
            if (type == typeof(Object)) type = typeof(GameObject);
            string key = type.FullName + "|" + path;
            lock (s_Cache)
            {
                Object cached;
                if (s_Cache.TryGetValue(key, out cached) && cached != null) return cached;
                Object o = Make(path, type);
                if (o != null) s_Cache[key] = o;
                return o;
            }
        }

        static Object Make(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(GameObject) || type == typeof(Object))
                return Engine.NewPrefab(name, null);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type.IsInterface) return null;
                GameObject prefab = Engine.NewPrefab(name, type);
                return prefab.GetComponent(type);
            }
            string file = FindFile(path);
            if (type == typeof(TextAsset))
                return new TextAsset(file != null ? File.ReadAllBytes(file) : new byte[0], name);
            if (type == typeof(Texture2D) || type == typeof(Texture))
            {
                Texture2D t = new Texture2D(2, 2);
                if (file != null) t.LoadImage(File.ReadAllBytes(file));
                t.name = name;
                return t;
            }
            if (type == typeof(Sprite))
            {
                Texture2D t = new Texture2D(2, 2);
                if (file != null) t.LoadImage(File.ReadAllBytes(file));
                t.name = name;
                Sprite s = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
                s.name = name;
                return s;
            }
            if (type == typeof(AudioClip)) return AudioClip.Create(name, 44100, 1, 44100, false);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                so.name = name;
                return so;
            }
            if (type.IsAbstract) return null;
            try
            {
                Object o = (Object)Activator.CreateInstance(type, true);
                o.name = name;
                return o;
            }
            catch (Exception) { return null; }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        /// <summary>
        /// For a type it can make this never returns null, since a path with no file gives a blank
        /// asset, whereas Unity returns null for a missing resource.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) throw new ArgumentNullException("path");
            return BlankAsset(path, systemTypeInstance ?? typeof(Object));
        }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest r = new ResourceRequest();
            r.m_Asset = Load(path, type);
            Engine.RunOnMainThread(r.SetDone);
            return r;
        }
        /// <summary>
        /// Empty for any folder, while Unity loads every asset in it.
        /// </summary>
        public static Object[] LoadAll(string path) { return new Object[0]; }
        public static Object[] LoadAll(string path, Type systemTypeInstance) { return (Object[])Array.CreateInstance(systemTypeInstance, 0); }
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
        public static T GetBuiltinResource<T>(string path) where T : Object { return Load<T>(path); }
        public static Object GetBuiltinResource(Type type, string path) { return Load(path, type); }
        /// <summary>
        /// Nothing is unloaded, and UnloadUnusedAssets is done at once.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { return AsyncOperation.Completed(); }
        public static Object[] FindObjectsOfTypeAll(Type type) { return Object.FindObjectsOfType(type, true); }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Object.FindObjectsOfType<T>(true); }
        /// <summary>
        /// Always null here, whereas Unity returns the object with that instance ID.
        /// </summary>
        public static T InstanceIDToObject<T>(int instanceID) where T : Object { return null; }
    }
}
