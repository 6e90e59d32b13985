// Stand-in for the Unity engine: finds script messages (Awake, Update, ...) and named methods by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class MessageCache
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly object s_Lock = new object();

        // paramCount -1: any method with that name taking 0 or 1 parameter (0 first).
        internal static MethodInfo Find(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            lock (s_Lock)
            {
                MethodInfo found;
                if (s_Cache.TryGetValue(key, out found)) return found;
                found = null;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Flags))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        int n = m.GetParameters().Length;
                        if (paramCount >= 0 ? n == paramCount : n <= 1)
                        {
                            if (found == null || (paramCount < 0 && n < found.GetParameters().Length)) found = m;
                        }
                    }
                    if (found != null) break;
                }
                s_Cache[key] = found;
                return found;
            }
        }

        internal static bool Has(Type type, string name) { return Find(type, name, 0) != null; }

        // Calls a parameterless message; exceptions are logged like Unity does. Returns the method's result.
        internal static object Call(object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, 0);
            if (m == null) return null;
            return Invoke(m, target, null);
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target as Object);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target as Object);
            }
            return null;
        }

        internal static IEnumerator InvokeForEnumerator(object target, string name, object value)
        {
            MethodInfo m = Find(target.GetType(), name, value == null ? -1 : 1);
            if (m == null && value != null) m = Find(target.GetType(), name, -1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return null;
            object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
            return Invoke(m, target, args) as IEnumerator;
        }

        // SendMessage: method by name with 0 or 1 parameter.
        internal static bool Send(object target, string name, object value)
        {
            MethodInfo m = Find(target.GetType(), name, -1);
            if (m == null) return false;
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                Type pt = m.GetParameters()[0].ParameterType;
                if (value == null && pt.IsValueType) value = Activator.CreateInstance(pt);
                args = new object[] { value };
            }
            Invoke(m, target, args);
            return true;
        }
    }
}
