// Stand-in for Unity's UnityEngine.Input, KeyCode, Touch, IMGUI Event and GUI, and TouchScreenKeyboard (driven by the command reader; headless).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Mouse, key and touch state of the current frame, set by the command reader.</summary>
    public static class Input
    {
        internal static Vector3 s_mousePosition;
        internal static bool s_mouseDown;
        internal static readonly HashSet<KeyCode> s_keysUp = new HashSet<KeyCode>();
        internal static Touch[] s_touches = new Touch[0];

        public static Vector3 mousePosition { get { return s_mousePosition; } }
        /// <summary>
        /// Only button 0 can read as down here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }
        public static bool GetKeyUp(KeyCode key) { return s_keysUp.Contains(key); }
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
        public static Touch GetTouch(int index) { return s_touches[index]; }

        /// <summary>Down and up states last one frame.</summary>
        internal static void EndFrame()
        {
            s_mouseDown = false;
            s_keysUp.Clear();
            // Unity keeps reporting a held touch each frame as Moved or Stationary; here every
            // touch is gone after one frame.
            s_touches = new Touch[0];
        }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        internal Vector2 m_position;
        internal TouchPhase m_phase;
        public Vector2 position { get { return m_position; } }
        public TouchPhase phase { get { return m_phase; } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Quote = 39, Comma = 44, Minus = 45,
        Period = 46, Slash = 47, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        CapsLock = 301, RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
    }

    /// <summary>
    /// An IMGUI event. Outside a key event, Event.current is a repaint event. Key events are equal
    /// when their key code and modifiers are; in KeyboardEvent strings &amp; is Alt, ^ Control,
    /// % Command and # Shift.
    /// </summary>
    public sealed class Event
    {
        internal static readonly Event s_repaint = new Event();
        internal static Event s_pendingKey;

        bool m_isKey;
        KeyCode m_keyCode;
        int m_modifiers;

        /// <summary>
        /// Unity's Event.current is null outside OnGUI; here it is never null.
        /// </summary>
        public static Event current { get; internal set; } = s_repaint;
        public KeyCode keyCode { get { return m_keyCode; } }

        static readonly Dictionary<string, KeyCode> s_names = new Dictionary<string, KeyCode>
        {
            { "return", KeyCode.Return }, { "[enter]", KeyCode.KeypadEnter }, { "tab", KeyCode.Tab }, { "escape", KeyCode.Escape },
            { "space", KeyCode.Space }, { "backspace", KeyCode.Backspace }, { "delete", KeyCode.Delete },
            { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow },
        };

        /// <summary>A key-down event from a key string ("a", "#a", "return", "[enter]") or a KeyCode name; null when unknown.</summary>
        public static Event KeyboardEvent(string key)
        {
            Event e = new Event { m_isKey = true };
            int i = 0;
            while (i < key.Length - 1 && "&^%#".IndexOf(key[i]) >= 0) e.m_modifiers |= 1 << "&^%#".IndexOf(key[i++]);
            string k = key.Substring(i);
            if (k.Length == 1) e.m_keyCode = (KeyCode)char.ToLowerInvariant(k[0]);
            else if (s_names.TryGetValue(k.ToLowerInvariant(), out KeyCode t_named)) e.m_keyCode = t_named;
            else if (k.Length > 0 && !char.IsDigit(k[0]) && Enum.TryParse(k, true, out KeyCode t_code)) e.m_keyCode = t_code;
            else if (k.Length > 2 && k[0] == '[' && k[k.Length - 1] == ']' && k.Length == 3 && char.IsDigit(k[1])) e.m_keyCode = KeyCode.Keypad0 + (k[1] - '0');
            else return null;
            return e;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Event e) || e.m_isKey != m_isKey) return false;
            return !m_isKey || (e.m_keyCode == m_keyCode && e.m_modifiers == m_modifiers);
        }

        public override int GetHashCode() { return m_isKey ? ((int)m_keyCode << 4) | m_modifiers : 0; }
    }

    public static class GUI
    {
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        /// <summary>
        /// Always returns false and draws nothing, unlike Unity's GUI.Button, which returns true in
        /// the frame the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) { return false; }
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public enum TouchScreenKeyboardType { Default = 0, URL = 3 }

    /// <summary>There is no touch keyboard here: Open gives one that is not active.</summary>
    public class TouchScreenKeyboard
    {
        public enum Status { Visible = 0, Done = 1, Canceled = 2, LostFocus = 3 }

        public string text { get; set; }
        public bool active { get; set; }
        public bool done { get { return status == Status.Done; } }
        public Status status { get; internal set; } = Status.LostFocus;

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
        {
            return new TouchScreenKeyboard { text = text ?? "" };
        }
    }
}
