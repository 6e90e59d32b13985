// Stand-in for the Unity engine: UnityEngine.Object (identity, null semantics, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine.StandIn;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum Space { World = 0, Self = 1 }

    public class Object
    {
        static int s_NextInstanceId;
        internal int m_InstanceID;
        string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_DestroyPending;

        public Object()
        {
            m_InstanceID = Interlocked.Increment(ref s_NextInstanceId);
        }

        public string name
        {
            get
            {
                Component c = this as Component;
                if (c != null && c.m_GameObject != null) return c.m_GameObject.name;
                return m_Name;
            }
            set
            {
                Component c = this as Component;
                if (c != null && c.m_GameObject != null) { c.m_GameObject.name = value; return; }
                m_Name = value ?? "";
            }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return m_InstanceID; }

        public override int GetHashCode() { return m_InstanceID; }

        public override bool Equals(object other)
        {
            Object otherAsObject = other as Object;
            if (otherAsObject == null && other != null && !(other is Object)) return false;
            return CompareBaseObjects(this, otherAsObject);
        }

        internal bool IsAlive() { return !m_Destroyed; }

        static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = (object)lhs == null;
            bool rhsNull = (object)rhs == null;
            if (rhsNull && lhsNull) return true;
            if (rhsNull) return lhs.m_Destroyed;
            if (lhsNull) return rhs.m_Destroyed;
            return (object)lhs == (object)rhs;
        }

        public static implicit operator bool(Object exists) { return !CompareBaseObjects(exists, null); }
        public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
        public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // ---- Instantiate ----
        public static Object Instantiate(Object original)
        {
            CheckOriginal(original);
            return Cloner.Clone(original, null, false, null, null);
        }
        public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            CheckOriginal(original);
            return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            CheckOriginal(original);
            return Cloner.Clone(original, null, true, position, rotation);
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            CheckOriginal(original);
            return Cloner.Clone(original, parent, true, position, rotation);
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        static void CheckOriginal(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
        }

        // ---- Destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            Engine.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub. Unity refuses to destroy an asset unless
        /// it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (obj == null) return;
            Engine.DestroyNow(obj);
        }
        public static void DestroyObject(Object obj) { Destroy(obj); }
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            if (target == null) return;
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go == null) return;
            Engine.MarkDontDestroyOnLoad(go);
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T), false); }
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object { return (T)FindObjectOfType(typeof(T), includeInactive); }
        public static Object FindObjectOfType(Type type) { return FindObjectOfType(type, false); }
        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (Object o in Engine.FindObjects(type, includeInactive)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType<T>(false); }
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<T> res = new List<T>();
            foreach (Object o in Engine.FindObjects(typeof(T), includeInactive)) res.Add((T)o);
            return res.ToArray();
        }
        public static Object[] FindObjectsOfType(Type type) { return FindObjectsOfType(type, false); }
        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            return new List<Object>(Engine.FindObjects(type, includeInactive)).ToArray();
        }
        public static T FindFirstObjectByType<T>() where T : Object { return FindObjectOfType<T>(); }
        public static T FindAnyObjectByType<T>() where T : Object { return FindObjectOfType<T>(); }
    }
}
