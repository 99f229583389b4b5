// Stand-in for the PlayerPrefsX community script: bools and bool/int/float/string arrays kept in
// PlayerPrefs. A bool is an int (1/0); an array is one string: a type tag, then "|" before each
// element ("int[]|1|2|3"), with "\" escaping "|" and "\" inside strings. Plus Describe for the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class PlayerPrefsX
{
    const string BoolTag = "bool[]", IntTag = "int[]", FloatTag = "float[]", StringTag = "string[]";
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static bool SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        return true;
    }

    public static bool GetBool(string key) => PlayerPrefs.HasKey(key) && PlayerPrefs.GetInt(key, 0) == 1;

    public static bool SetBoolArray(string key, bool[] values) =>
        Store(key, BoolTag, values, v => v ? "1" : "0");
    public static bool SetIntArray(string key, int[] values) =>
        Store(key, IntTag, values, v => v.ToString(Inv));
    public static bool SetFloatArray(string key, float[] values) =>
        Store(key, FloatTag, values, v => v.ToString("R", Inv));
    public static bool SetStringArray(string key, string[] values) =>
        Store(key, StringTag, values, v => v ?? "");

    // A missing key (or one holding something else) gives an empty array.
    public static bool[] GetBoolArray(string key) => Load(key, BoolTag, s => s == "1");
    public static int[] GetIntArray(string key) => Load(key, IntTag, s => int.Parse(s, Inv));
    public static float[] GetFloatArray(string key) => Load(key, FloatTag, s => float.Parse(s, NumberStyles.Float, Inv));
    public static string[] GetStringArray(string key) => Load(key, StringTag, s => s);

    // Missing key: an array of defaultSize elements, each defaultValue.
    public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key)) return GetIntArray(key);
        var a = new int[defaultSize];
        for (int i = 0; i < a.Length; i++) a[i] = defaultValue;
        return a;
    }

    // For the host's `prefs KEY`: arrays as [1, 2, 3] (strings quoted), other values as stored, "(none)" when missing.
    public static string Describe(string key)
    {
        string raw = StandIn.PrefsFile.Raw(key);
        if (raw == null) return "(none)";
        string tag;
        List<string> items = Split(raw, out tag);
        if (items == null) return raw;
        var shown = new List<string>();
        foreach (var s in items)
        {
            if (tag == StringTag) shown.Add("\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
            else if (tag == BoolTag) shown.Add(s == "1" ? "true" : "false");
            else shown.Add(s);
        }
        return "[" + string.Join(", ", shown) + "]";
    }

    static bool Store<T>(string key, string tag, T[] values, Func<T, string> text)
    {
        if (values == null) return false;
        var sb = new StringBuilder(tag);
        foreach (var v in values)
        {
            sb.Append('|');
            foreach (char c in text(v))
            {
                if (c == '|' || c == '\\') sb.Append('\\');
                sb.Append(c);
            }
        }
        PlayerPrefs.SetString(key, sb.ToString());
        return true;
    }

    static T[] Load<T>(string key, string tag, Func<string, T> parse)
    {
        if (!PlayerPrefs.HasKey(key)) return new T[0];
        string found;
        List<string> items = Split(PlayerPrefs.GetString(key, ""), out found);
        if (items == null || found != tag) return new T[0];
        var a = new T[items.Count];
        try { for (int i = 0; i < a.Length; i++) a[i] = parse(items[i]); }
        catch (FormatException) { return new T[0]; }
        return a;
    }

    // Splits a stored array into its tag and elements; null when the text is not a stored array.
    static List<string> Split(string stored, out string tag)
    {
        tag = null;
        if (stored == null) return null;
        int bar = stored.IndexOf('|');
        string head = bar < 0 ? stored : stored.Substring(0, bar);
        if (head != BoolTag && head != IntTag && head != FloatTag && head != StringTag) return null;
        tag = head;
        var items = new List<string>();
        if (bar < 0) return items;
        var cur = new StringBuilder();
        for (int i = bar + 1; i < stored.Length; i++)
        {
            char c = stored[i];
            if (c == '\\' && i + 1 < stored.Length) cur.Append(stored[++i]);
            else if (c == '|') { items.Add(cur.ToString()); cur.Clear(); }
            else cur.Append(c);
        }
        items.Add(cur.ToString());
        return items;
    }
}
