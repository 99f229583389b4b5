// Stand-in for Unity 4's UnityEngine.PlayerPrefs (in memory), plus the host's side (StandIn.PrefsFile), which
// loads and saves them as a plain text file: one key per line, "key<TAB>type<TAB>value", with backslash,
// tab, newline and carriage return escaped (\\ \t \n \r) so any string round-trips.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Values are boxed int, float or string.
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// Nothing here limits the total size stored, unlike the Unity web player, which throws
        /// PlayerPrefsException past 1 MB.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value ?? ""; }
        // As in Unity, a key stored with another type gives the default.
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static bool HasKey(string key) { return key != null && values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (key != null) values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
        // Writes to the file last loaded or saved through StandIn.PrefsFile, if any.
        public static void Save() { if (StandIn.PrefsFile.LastPath != null) StandIn.PrefsFile.Save(StandIn.PrefsFile.LastPath); }
    }
}

namespace StandIn
{
    public static class PrefsFile
    {
        internal static string LastPath;

        // Replaces the prefs in memory with the file's; a missing file leaves them as they are.
        public static void Load(string path)
        {
            LastPath = path;
            if (!File.Exists(path)) return;
            PlayerPrefs.values.Clear();
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                if (line.Length == 0) continue;
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[0]), value = Unescape(parts[2]);
                switch (parts[1])
                {
                    case "int": int i; if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) PlayerPrefs.values[key] = i; break;
                    case "float": float f; if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) PlayerPrefs.values[key] = f; break;
                    case "string": PlayerPrefs.values[key] = value; break;
                }
            }
        }

        public static void Save(string path)
        {
            LastPath = path;
            var sb = new StringBuilder();
            var keys = new List<string>(PlayerPrefs.values.Keys);
            keys.Sort(StringComparer.Ordinal);
            foreach (string key in keys)
            {
                object v = PlayerPrefs.values[key];
                string type = v is int ? "int" : v is float ? "float" : "string";
                sb.Append(Escape(key)).Append('\t').Append(type).Append('\t').Append(Escape(Text(v))).Append('\n');
            }
            File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
        }

        // The stored value as text (null when missing).
        public static string Raw(string key)
        {
            object v;
            return key != null && PlayerPrefs.values.TryGetValue(key, out v) ? Text(v) : null;
        }

        static string Text(object v)
        {
            if (v is int) return ((int)v).ToString(CultureInfo.InvariantCulture);
            if (v is float) return ((float)v).ToString("R", CultureInfo.InvariantCulture);
            return (string)v;
        }

        static string Escape(string s)
        {
            var sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c != '\\' || i + 1 == s.Length) { sb.Append(c); continue; }
                char n = s[++i];
                sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
            }
            return sb.ToString();
        }
    }
}
