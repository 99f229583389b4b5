// Stand-in for Unity 4's immediate-mode GUI: UnityEngine.GUI (+ GUI.WindowFunction), GUILayout, GUILayoutOption,
// GUISkin, GUIStyle, plus the host's side (StandIn.HostGui).
// Nothing is drawn. The texts of labels, boxes, buttons, toggles, toolbar entries and window titles are recorded
// per frame; a window's function runs at once; a button, toggle or toolbar entry answers a click the host queued
// on exactly its text. A slider returns the value it was given, or the one the host set on it (sliders are
// counted in drawing order each frame); scroll views return the value they were given.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static GUISkin skinField;
        public static GUISkin skin
        {
            get { if (skinField == null) skinField = new GUISkin(); return skinField; }
            set { skinField = value; }
        }
        public static Color color = Color.white;
        public static int depth;

        public static void Label(Rect position, string text) { StandIn.HostGui.Record(text); }
        public static void Label(Rect position, string text, GUIStyle style) { StandIn.HostGui.Record(text); }
        public static void Box(Rect position, string text) { StandIn.HostGui.Record(text); }
        public static void Box(Rect position, string text, GUIStyle style) { StandIn.HostGui.Record(text); }
        public static void DrawTexture(Rect position, Texture image) { }
        public static bool Button(Rect position, string text) { return StandIn.HostGui.Clickable(text); }
        public static bool Toggle(Rect position, bool value, string text) { return StandIn.HostGui.Clickable(text) ? !value : value; }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return StandIn.HostGui.Slider(value, leftValue, rightValue); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            StandIn.HostGui.Record(text);
            if (func != null) func(id);
            return clientRect;
        }

        internal static void Reset() { skinField = null; color = Color.white; depth = 0; }
    }

    public sealed class GUILayoutOption
    {
        internal readonly string kind;
        internal readonly float value;
        internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
    }

    public static class GUILayout
    {
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            return GUI.Window(id, screenRect, func, text);
        }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void Space(float pixels) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return StandIn.HostGui.Clickable(text); }
        public static void Label(string text, params GUILayoutOption[] options) { StandIn.HostGui.Record(text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { StandIn.HostGui.Record(text); }
        public static void Label(Texture image, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { StandIn.HostGui.Record(text); }
        public static void Box(Texture image, params GUILayoutOption[] options) { }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return StandIn.HostGui.Slider(value, leftValue, rightValue); }
        public static int Toolbar(int selected, string[] texts, GUIStyle style, params GUILayoutOption[] options)
        {
            int result = selected;
            if (texts == null) return result;
            for (int i = 0; i < texts.Length; i++)
                if (StandIn.HostGui.Clickable(texts[i]) && result == selected) result = i;
            return result;
        }
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption("MaxWidth", maxWidth); }
    }

    public class GUIStyle
    {
        public string name = "";
    }

    public class GUISkin : Object
    {
        readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

        public GUISkin() { name = "GUISkin"; }

        // Any name gives a style; the same instance per name in this skin.
        public GUIStyle GetStyle(string styleName)
        {
            string key = styleName ?? "";
            GUIStyle s;
            if (!styles.TryGetValue(key, out s)) { s = new GUIStyle(); s.name = key; styles[key] = s; }
            return s;
        }
    }
}

namespace StandIn
{
    // The host's view of the GUI: queue a click on a text, read what the last frame drew.
    public static class HostGui
    {
        static readonly Queue<string> queued = new Queue<string>();
        static string active;          // the click being offered to this frame's controls
        static bool activeTaken;
        static List<string> current = new List<string>();
        static HashSet<string> currentSet = new HashSet<string>();
        static HashSet<string> previousSet = new HashSet<string>();
        static List<string> lastFrame = new List<string>();
        static (int index, float value)? slide, activeSlide;
        static List<(float value, float left, float right)> sliders = new List<(float, float, float)>(), lastSliders = sliders;

        // Queued for the next frame (one click per frame, in order): the first Button, Toggle or Toolbar entry
        // drawn with exactly that text takes it; unconsumed, it is dropped at the end of that frame.
        public static void Click(string text) { queued.Enqueue(text ?? ""); }
        // Whether the click offered to the last frame was taken by a control.
        public static bool LastClickTaken { get; private set; }
        // Every text drawn in the last complete frame, in order of first drawing, each once.
        public static IReadOnlyList<string> LastFrameTexts { get { return lastFrame; } }
        // Sets the index-th slider drawn in the next frame (counting from 0) to value, within its range.
        public static void Slide(int index, float value) { slide = (index, value); }
        public static bool LastSlideTaken { get; private set; }
        // The sliders drawn in the last complete frame, in order: value and range.
        public static IReadOnlyList<(float value, float left, float right)> LastFrameSliders { get { return lastSliders; } }

        internal static float Slider(float value, float left, float right)
        {
            if (activeSlide.HasValue && activeSlide.Value.index == sliders.Count)
            {
                value = Mathf.Clamp(activeSlide.Value.value, Math.Min(left, right), Math.Max(left, right));
                activeSlide = null;
                LastSlideTaken = true;
            }
            sliders.Add((value, left, right));
            return value;
        }

        internal static void Record(string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            if (currentSet.Add(text)) current.Add(text);
        }

        // Records a clickable control's text; true when it takes the pending click.
        internal static bool Clickable(string text)
        {
            Record(text);
            if (active == null || activeTaken || text != active) return false;
            activeTaken = true;
            return true;
        }

        internal static void Reset()
        {
            queued.Clear(); active = null; activeTaken = false; LastClickTaken = false;
            current = new List<string>(); currentSet = new HashSet<string>();
            previousSet = new HashSet<string>(); lastFrame = new List<string>();
            slide = activeSlide = null; LastSlideTaken = false; sliders = lastSliders = new List<(float, float, float)>();
        }

        internal static void BeginFrame()
        {
            current = new List<string>(); currentSet = new HashSet<string>();
            active = queued.Count > 0 ? queued.Dequeue() : null;
            activeTaken = false;
            if (slide.HasValue) LastSlideTaken = false;
            activeSlide = slide; slide = null;
            sliders = new List<(float, float, float)>();
        }

        internal static void EndFrame()
        {
            foreach (string t in current)
                if (!previousSet.Contains(t)) Engine.Write("GUI: " + t);
            if (active != null) LastClickTaken = activeTaken;
            active = null; activeTaken = false;
            previousSet = currentSet;
            lastFrame = current;
            lastSliders = sliders;
            activeSlide = null;
        }
    }
}
