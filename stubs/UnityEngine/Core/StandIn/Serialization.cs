// Stand-in for the Unity engine: what Unity's serializer does for Instantiate (field copies) and for scene-set references (placeholders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class SerialRules
    {
        internal const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static bool IsEngineType(Type t)
        {
            string n = t.Assembly.GetName().Name;
            return n == "UnityEngine" || n.StartsWith("UnityEngine.");
        }

        internal static bool IsBaseStop(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(RectTransform);
        }

        // Unity serializes public or [SerializeField] instance fields that are not static, const, readonly or [NonSerialized].
        internal static bool IsSerializedField(FieldInfo f, bool engineDeclared)
        {
            // A private field marked only with [SerializeReference] fails this check and is
            // neither copied nor filled here, unlike Unity, which serializes such fields whatever
            // their access.
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.FieldType.IsPointer) return false;
            if (engineDeclared) return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t == typeof(object) || (t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System.")) && !t.IsArray && !t.IsGenericType)) return false;
            if (t.IsValueType) return t.IsDefined(typeof(SerializableAttribute), false);
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
            // Nested collections pass this recursion, so List<List<int>> or an array of lists
            // counts as serializable and is deep-copied, unlike Unity, which serializes neither.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.IsAbstract || t.ContainsGenericParameters) return false;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            // A generic class such as Dictionary<,> reaches this check and, if its type carries
            // [Serializable], is treated as serializable and deep-copied through its private
            // fields, unlike Unity, which never serializes dictionaries.
            return t.IsDefined(typeof(SerializableAttribute), false);
        }
    }

    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (comp != null) go = comp.gameObject;
            if (go != null)
            {
                GameObject clone = CloneGameObject(go, parent, worldSpace, position, rotation);
                if (comp == null) return clone;
                int idx = go.m_Components.IndexOf(comp);
                return idx >= 0 && idx < clone.m_Components.Count ? clone.m_Components[idx] : clone.GetComponent(comp.GetType());
            }
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<Object, Object>());
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject) Engine.RunScriptableObjectCreated((ScriptableObject)copy);
            return copy;
        }

        static GameObject CloneGameObject(GameObject src, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            bool wasDeferring = Engine.s_DeferAwake;
            Engine.s_DeferAwake = true;
            GameObject root;
            try
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
                root = CloneHierarchy(src, null, map, pairs);
                root.name = src.name + "(Clone)";
                Transform t = root.m_Transform;
                Transform st = src.m_Transform;
                if (parent != null)
                {
                    Engine.SetParent(t, parent, false);
                    if (worldSpace && !position.HasValue)
                    {
                        t.position = st.position;
                        t.rotation = st.rotation;
                    }
                }
                else if (!position.HasValue)
                {
                    t.position = st.position;
                    t.rotation = st.rotation;
                }
                if (position.HasValue) t.position = position.Value;
                if (rotation.HasValue) t.rotation = rotation.Value;
                foreach (var p in pairs)
                {
                    try { CopyFields(p.Key, p.Value, map); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
            finally
            {
                Engine.s_DeferAwake = wasDeferring;
            }
            if (!wasDeferring && root.activeInHierarchy) Engine.OnActiveInHierarchyChanged(root, true);
            return root;
        }

        static GameObject CloneHierarchy(GameObject src, GameObject parentClone, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            RectTransform srt = src.m_Transform as RectTransform;
            GameObject dst = srt != null ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.hideFlags = src.hideFlags;
            map[src] = dst;
            map[src.m_Transform] = dst.m_Transform;
            Transform dt = dst.m_Transform;
            if (parentClone != null)
            {
                dt.m_Parent = parentClone.m_Transform;
                parentClone.m_Transform.m_Children.Add(dt);
            }
            dt.m_LocalRotation = src.m_Transform.m_LocalRotation;
            dt.m_LocalScale = src.m_Transform.m_LocalScale;
            if (srt != null)
            {
                RectTransform drt = (RectTransform)dt;
                drt.anchorMin = srt.anchorMin;
                drt.anchorMax = srt.anchorMax;
                drt.pivot = srt.pivot;
                drt.sizeDelta = srt.sizeDelta;
                drt.anchoredPosition3D = srt.anchoredPosition3D;
            }
            else dt.m_LocalPosition = src.m_Transform.m_LocalPosition;

            foreach (Component c in src.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component nc = Engine.AddComponentRaw(dst, c.GetType());
                if (nc == null) continue;
                Behaviour sb = c as Behaviour;
                if (sb != null) ((Behaviour)nc).m_Enabled = sb.m_Enabled;
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in src.m_Transform.m_Children.ToArray())
                if (!child.m_Destroyed) CloneHierarchy(child.gameObject, dst, map, pairs);
            return dst;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            CopyFields(src, dst, map, 0);
        }

        static readonly object Skip = new object();

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); !SerialRules.IsBaseStop(t); t = t.BaseType)
            {
                bool engine = SerialRules.IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(SerialRules.Declared))
                {
                    if (!SerialRules.IsSerializedField(f, engine)) continue;
                    object v = CopyValue(f.GetValue(src), f.FieldType, map, depth);
                    if (v == Skip) continue;
                    f.SetValue(dst, v);
                }
            }
        }

        static object CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the copy, whereas Unity's serializer gives a null string,
            // array, list or serializable class field an empty value or a new instance in the
            // clone.
            if (v == null) return null;
            Object o = v as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            // The copy is built from the value's runtime type, so a derived instance held in a
            // field declared as a plain serializable base class keeps its derived type, unlike
            // Unity, which without [SerializeReference] serializes by the field's declared type.
            Type t = v.GetType();
            // Any struct is returned as a boxed copy, even one without [Serializable] that Unity
            // would leave at its default, and lists or Object references inside it stay shared
            // with the original instead of being deep-copied or remapped to the clone as Unity's
            // serializer would.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return v;
            if (depth > 10) return Skip;
            if (!SerialRules.IsSerializableType(t) && !(SerialRules.IsEngineType(t) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)))
                return Skip;
            if (t.IsArray)
            {
                Array a = (Array)v;
                Type et = t.GetElementType();
                Array na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), et, map, depth + 1);
                    na.SetValue(e == Skip ? null : e, i);
                }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)v;
                IList nl = (IList)Activator.CreateInstance(t);
                Type et = t.GetGenericArguments()[0];
                foreach (object e in l)
                {
                    object ne = CopyValue(e, et, map, depth + 1);
                    nl.Add(ne == Skip ? null : ne);
                }
                return nl;
            }
            object inst;
            try { inst = Activator.CreateInstance(t, true); }
            catch { return Skip; }
            CopyFields(v, inst, map, depth + 1);
            return inst;
        }
    }

    internal static class SerializedFiller
    {
        internal static void Fill(Component c, int depth)
        {
            if (c == null || c.gameObject == null) return;
            FillObject(c, c.gameObject, depth, 0);
        }

        static void FillObject(object target, GameObject owner, int depth, int plainDepth)
        {
            for (Type t = target.GetType(); !SerialRules.IsBaseStop(t); t = t.BaseType)
            {
                if (SerialRules.IsEngineType(t)) continue;
                foreach (FieldInfo f in t.GetFields(SerialRules.Declared))
                {
                    if (!SerialRules.IsSerializedField(f, false)) continue;
                    if (!f.IsPublic && f.IsDefined(typeof(HideInInspector), true)) continue;
                    Type ft = f.FieldType;
                    object val;
                    try { val = f.GetValue(target); } catch { continue; }
                    try
                    {
                        if (typeof(Object).IsAssignableFrom(ft))
                        {
                            if (val != null || depth >= 3) continue;
                            // Unity leaves an unassigned Object field null; the stub instead fills
                            // it with a new placeholder object named after the field, stopping
                            // once placeholders are nested three levels deep.
                            Object ph = MakePlaceholder(ft, f.Name, owner, depth);
                            if (ph != null) f.SetValue(target, ph);
                        }
                        else if (ft == typeof(string))
                        {
                            if (val == null) f.SetValue(target, "");
                        }
                        else if (ft.IsArray)
                        {
                            if (val == null && SerialRules.IsSerializableType(ft)) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                        }
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                        {
                            if (val == null && SerialRules.IsSerializableType(ft)) f.SetValue(target, Activator.CreateInstance(ft));
                        }
                        else if (!ft.IsValueType && SerialRules.IsSerializableType(ft))
                        {
                            if (plainDepth >= 7) continue;
                            if (val == null)
                            {
                                if (ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) continue;
                                val = Activator.CreateInstance(ft, true);
                                f.SetValue(target, val);
                            }
                            FillObject(val, owner, depth, plainDepth + 1);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("[standin] could not fill " + t.Name + "." + f.Name + ": " + e.Message);
                    }
                }
            }
        }

        static Object MakePlaceholder(Type ft, string name, GameObject owner, int depth)
        {
            if (ft == typeof(GameObject))
            {
                GameObject go = new GameObject(name);
                Engine.SetParent(go.m_Transform, owner.m_Transform, false);
                return go;
            }
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (ft.IsAbstract || ft.IsInterface || ft.ContainsGenericParameters) return null;
                GameObject go = ft == typeof(RectTransform) ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
                Engine.SetParent(go.m_Transform, owner.m_Transform, false);
                if (ft == typeof(Transform) || ft == typeof(RectTransform)) return go.m_Transform;
                Component c = Engine.AddComponent(go, ft);
                if (c == null) return null;
                if (Engine.s_Filled != null) foreach (Component k in go.m_Components) Engine.s_Filled.Add(k);
                FillObject(c, go, depth + 1, 0);
                return c;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(ft))
            {
                if (ft.IsAbstract) return null;
                ScriptableObject so = ScriptableObject.CreateInstance(ft);
                so.name = name;
                FillObject(so, owner, depth + 1, 0);
                return so;
            }
            Type at = ft == typeof(Texture) ? typeof(Texture2D) : ft;
            if (at == typeof(Object) || at.IsAbstract) return null;
            try
            {
                Object asset = (Object)Activator.CreateInstance(at, true);
                asset.name = name;
                return asset;
            }
            catch
            {
                return null;
            }
        }
    }
}
