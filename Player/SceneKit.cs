// The Player's scene-setup helpers shared by the game parts' scene files: the game's types by name, and inspector values
// set the way a scene file would set them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using BriveMex.Language;

namespace Player
{
    internal static class SceneKit
    {
        /// <summary>
        /// Cached by the first T call; Concrete reads it directly, but only after its own T call
        /// has set it.
        /// </summary>
        static Assembly game;

        /// <summary>
        /// Looks for an already-loaded Assembly-CSharp, the last match winning, and loads it by
        /// name only when none is loaded. The name passed to GetType must be namespace-qualified,
        /// and an unknown one gives null.
        /// </summary>
        internal static Type T(string name)
        {
            if (game == null)
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (a.GetName().Name == "Assembly-CSharp") game = a;
                }
                if (game == null) game = Assembly.Load("Assembly-CSharp");
            }
            return game.GetType(name);
        }

        /// <summary>
        /// Checks the names in order and stops at the first missing one, printing which scene lacks
        /// it; an empty list returns true.
        /// </summary>
        internal static bool Available(string scene, params string[] typeNames)
        {
            foreach (string name in typeNames)
            {
                if (T(name) == null)
                {
                    Console.WriteLine("[slot] " + scene + ": " + name + " is not in the build");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Scans the game assembly in GetTypes order and returns the first non-abstract type the
        /// base accepts, which may be the base itself. Interfaces count as abstract, so they never
        /// come back. Returns null when the base is missing or nothing matches.
        /// </summary>
        internal static Type Concrete(string baseName)
        {
            Type b = T(baseName);
            if (b == null) return null;
            foreach (Type t in game.GetTypes())
            {
                if (!t.IsAbstract && b.IsAssignableFrom(t)) return t;
            }
            return null;
        }

        /// <summary>
        /// Passing true lets a non-public parameterless constructor be used; an unknown name
        /// reaches CreateInstance as null, which throws.
        /// </summary>
        internal static object New(string typeName)
        {
            return Activator.CreateInstance(T(typeName), true);
        }

        /// <summary>
        /// Builds an array typed by elementType rather than object[], so that Set can store it in a
        /// field of that array type; an item of another type throws in SetValue.
        /// </summary>
        internal static Array ToArray(Type elementType, List<object> items)
        {
            Array a = Array.CreateInstance(elementType, items.Count);
            for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
            return a;
        }

        /// <summary>
        /// worldPositionStays false keeps the new object's local position, rotation and scale at
        /// their defaults under the parent.
        /// </summary>
        internal static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Walks from the runtime type up through its bases with DeclaredOnly, so a private member
        /// declared on a base class is still reached. At each level a field wins over a property,
        /// and a property without a setter is passed over rather than failing. If nothing is found
        /// it throws MissingMemberException naming the runtime type.
        /// </summary>
        internal static void Set(object target, string member, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, Any | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return; }
                PropertyInfo p = t.GetProperty(member, Any | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite) { p.SetValue(target, value); return; }
            }
            throw new MissingMemberException(target.GetType().Name, member);
        }

        /// <summary>
        /// Same lookup as Set, reading instead; a property without a getter is skipped, and the
        /// search goes on to the base type.
        /// </summary>
        internal static object Get(object target, string member)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, Any | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(target);
                PropertyInfo p = t.GetProperty(member, Any | BindingFlags.DeclaredOnly);
                if (p != null && p.CanRead) return p.GetValue(target);
            }
            throw new MissingMemberException(target.GetType().Name, member);
        }

        internal static Text Label(GameObject parent, string name, string text)
        {
            Text label = Child(parent, name).AddComponent<Text>();
            label.text = text;
            return label;
        }

        internal static Button TextButton(GameObject parent, string name, string text)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            Label(go, "Text", text);
            return button;
        }

        /// <summary>
        /// defaultSize copies the target's font size as it is at this call; values starts as an
        /// empty array, not null.
        /// </summary>
        internal static LocaleDependentUITextBehaviour.LocaleDependentText LocaleText(Text target, string key)
        {
            LocaleDependentUITextBehaviour.LocaleDependentText entry = new LocaleDependentUITextBehaviour.LocaleDependentText();
            entry.targetTextComponent = target;
            entry.key = key;
            entry.values = new string[0];
            entry.defaultSize = target.fontSize;
            return entry;
        }

        /// <summary>
        /// Only key and an empty values array are set; every other field keeps its default.
        /// </summary>
        internal static BaseLocaleDependentBehaviour.LobbyLocale LobbyLocale(string key)
        {
            BaseLocaleDependentBehaviour.LobbyLocale entry = new BaseLocaleDependentBehaviour.LobbyLocale();
            entry.key = key;
            entry.values = new string[0];
            return entry;
        }

        internal static AnimationClip Clip(string name, float length, params AnimationEvent[] events)
        {
            AnimationClip clip = new AnimationClip();
            clip.name = name;
            clip.length = length;
            clip.events = events;
            return clip;
        }

        /// <summary>
        /// intParameter stays 0 when the caller passes none.
        /// </summary>
        internal static AnimationEvent Event(string function, float time, int intParameter = 0)
        {
            AnimationEvent e = new AnimationEvent();
            e.functionName = function;
            e.time = time;
            e.intParameter = intParameter;
            return e;
        }
    }
}
