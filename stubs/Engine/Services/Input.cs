// Stand-in for Unity 4's UnityEngine.Input and UnityEngine.KeyCode, plus the host's side (StandIn.HostInput).
// The host holds, presses (one frame) and releases keys, sets axes by name and presses virtual buttons;
// there is no key-to-axis mapping and no device.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    // Unity's key codes, with Unity's numeric values.
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40,
        RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
        JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
        JoystickButton18, JoystickButton19,
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return StandIn.HostInput.IsHeld(key) || StandIn.HostInput.IsDown(key); }
        public static bool GetKeyDown(KeyCode key) { return StandIn.HostInput.IsDown(key); }
        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
        public static float GetAxis(string axisName) { return StandIn.HostInput.Axis(axisName); }
        /// <summary>
        /// Both axis calls give the host's value exactly as set, so there is none of the smoothing
        /// of Unity's GetAxis, and an axis the host never set gives 0 where Unity throws for an
        /// axis not set up in its input manager.
        /// </summary>
        public static float GetAxisRaw(string axisName) { return StandIn.HostInput.Axis(axisName); }
        /// <summary>
        /// A button the host never pressed gives false here, where Unity throws for a button name
        /// not set up in its input manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return StandIn.HostInput.IsButtonDown(buttonName); }

        static Dictionary<string, KeyCode> names;

        // Unity's key names: "a", "1", "space", "return", "escape", "left shift", "up", "[1]", "f1",
        // "joystick button 3", "mouse 0". An unknown name throws, as in Unity.
        internal static KeyCode KeyFromName(string name)
        {
            if (names == null)
            {
                var d = new Dictionary<string, KeyCode>();
                for (char c = 'a'; c <= 'z'; c++) d[c.ToString()] = KeyCode.A + (c - 'a');
                for (int i = 0; i <= 9; i++) { d[i.ToString()] = KeyCode.Alpha0 + i; d["[" + i + "]"] = KeyCode.Keypad0 + i; }
                for (int i = 1; i <= 15; i++) d["f" + i] = KeyCode.F1 + (i - 1);
                for (int i = 0; i <= 19; i++) d["joystick button " + i] = KeyCode.JoystickButton0 + i;
                for (int i = 0; i <= 6; i++) d["mouse " + i] = KeyCode.Mouse0 + i;
                d["space"] = KeyCode.Space; d["return"] = KeyCode.Return; d["escape"] = KeyCode.Escape;
                d["backspace"] = KeyCode.Backspace; d["tab"] = KeyCode.Tab; d["delete"] = KeyCode.Delete;
                d["enter"] = KeyCode.KeypadEnter; d["up"] = KeyCode.UpArrow; d["down"] = KeyCode.DownArrow;
                d["left"] = KeyCode.LeftArrow; d["right"] = KeyCode.RightArrow; d["insert"] = KeyCode.Insert;
                d["home"] = KeyCode.Home; d["end"] = KeyCode.End; d["page up"] = KeyCode.PageUp; d["page down"] = KeyCode.PageDown;
                d["left shift"] = KeyCode.LeftShift; d["right shift"] = KeyCode.RightShift;
                d["left ctrl"] = KeyCode.LeftControl; d["right ctrl"] = KeyCode.RightControl;
                d["left alt"] = KeyCode.LeftAlt; d["right alt"] = KeyCode.RightAlt;
                d["pause"] = KeyCode.Pause; d["clear"] = KeyCode.Clear;
                d["-"] = KeyCode.Minus; d["="] = KeyCode.Equals; d[","] = KeyCode.Comma; d["."] = KeyCode.Period;
                d["/"] = KeyCode.Slash; d[";"] = KeyCode.Semicolon; d["'"] = KeyCode.Quote; d["`"] = KeyCode.BackQuote;
                d["["] = KeyCode.LeftBracket; d["]"] = KeyCode.RightBracket; d["\\"] = KeyCode.Backslash;
                names = d;
            }
            KeyCode k;
            // Names outside this table, such as "caps lock" or the keypad operator "[+]", throw
            // here though Unity accepts them.
            if (name != null && names.TryGetValue(name, out k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}

namespace StandIn
{
    // The host's keyboard, axes and buttons. Presses are queued for the next frame (BeginFrame makes them
    // current, EndFrame clears them), so the host calls these between frames.
    public static class HostInput
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> queuedDown = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly HashSet<string> queuedButtons = new HashSet<string>(), buttons = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // Down for the next frame only.
        public static void Press(KeyCode key) { queuedDown.Add(key); }
        // Down for the next frame, then held until Release.
        public static void Hold(KeyCode key) { if (!held.Contains(key)) queuedDown.Add(key); held.Add(key); }
        public static void Release(KeyCode key) { held.Remove(key); }
        // Until set again.
        public static void SetAxis(string name, float value) { axes[name] = value; }
        // Down for the next frame only.
        public static void PressButton(string name) { queuedButtons.Add(name); }

        internal static bool IsHeld(KeyCode key) { return held.Contains(key); }
        internal static bool IsDown(KeyCode key) { return down.Contains(key); }
        internal static bool IsButtonDown(string name) { return name != null && buttons.Contains(name); }
        internal static float Axis(string name) { float v; return name != null && axes.TryGetValue(name, out v) ? v : 0f; }

        internal static void Reset() { held.Clear(); queuedDown.Clear(); down.Clear(); queuedButtons.Clear(); buttons.Clear(); axes.Clear(); }
        internal static void BeginFrame()
        {
            down.Clear(); down.UnionWith(queuedDown); queuedDown.Clear();
            buttons.Clear(); buttons.UnionWith(queuedButtons); queuedButtons.Clear();
        }
        internal static void EndFrame() { down.Clear(); buttons.Clear(); }
    }
}
