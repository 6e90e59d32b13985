// Stand-in for the Unity engine: PlayerPrefs kept in a JSON file under the player's data directory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) { }
    }

    public class PlayerPrefs
    {
        static readonly object s_Lock = new object();
        static Dictionary<string, object> s_Values;
        static bool s_Dirty;

        static string FilePath { get { return Path.Combine(Engine.s_DataDir, "PlayerPrefs.json"); } }

        internal static void Reload()
        {
            lock (s_Lock) { s_Values = null; s_Dirty = false; }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                try
                {
                    if (File.Exists(FilePath))
                    {
                        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
                        {
                            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                            {
                                JsonElement e = p.Value;
                                string type = e.GetProperty("type").GetString();
                                JsonElement v = e.GetProperty("value");
                                if (type == "int") s_Values[p.Name] = v.GetInt32();
                                else if (type == "float") s_Values[p.Name] = (float)v.GetDouble();
                                else s_Values[p.Name] = v.GetString();
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("PlayerPrefs file could not be read: " + e.Message);
                }
                return s_Values;
            }
        }

        static void Set(string key, object value)
        {
            if (key == null) throw new ArgumentNullException("key");
            lock (s_Lock) { Values[key] = value; s_Dirty = true; }
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            lock (s_Lock) { object v; return key != null && Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            lock (s_Lock) { object v; return key != null && Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            lock (s_Lock) { object v; return key != null && Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        }
        public static bool HasKey(string key)
        {
            lock (s_Lock) return key != null && Values.ContainsKey(key);
        }
        public static void DeleteKey(string key)
        {
            lock (s_Lock) { if (key != null && Values.Remove(key)) s_Dirty = true; }
        }
        public static void DeleteAll()
        {
            lock (s_Lock) { Values.Clear(); s_Dirty = true; }
        }
        public static void Save()
        {
            lock (s_Lock) { s_Dirty = true; Write(); }
        }

        internal static void FlushIfDirty()
        {
            lock (s_Lock) { if (s_Dirty) Write(); }
        }

        static void Write()
        {
            if (s_Values == null) { s_Dirty = false; return; }
            try
            {
                Directory.CreateDirectory(Engine.s_DataDir);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
                    {
                        w.WriteStartObject();
                        foreach (var kv in s_Values)
                        {
                            w.WriteStartObject(kv.Key);
                            if (kv.Value is int) { w.WriteString("type", "int"); w.WriteNumber("value", (int)kv.Value); }
                            else if (kv.Value is float) { w.WriteString("type", "float"); w.WriteNumber("value", (double)(float)kv.Value); }
                            else { w.WriteString("type", "string"); w.WriteString("value", (string)kv.Value); }
                            w.WriteEndObject();
                        }
                        w.WriteEndObject();
                    }
                    string tmp = FilePath + ".tmp";
                    File.WriteAllBytes(tmp, ms.ToArray());
                    File.Move(tmp, FilePath, true);
                }
                s_Dirty = false;
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs could not be saved: " + e.Message);
                s_Dirty = false;
            }
        }
    }
}
