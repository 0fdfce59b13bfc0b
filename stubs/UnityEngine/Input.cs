// Stand-in for UnityEngine's legacy Input manager (Input, KeyCode): written from the game's calls, not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    // One float per action name, now and at the end of the previous frame; the host and tests set it.
    internal class StandInDevice
    {
        Dictionary<string, float> now = new Dictionary<string, float>(), prev = new Dictionary<string, float>();
        public void Set(string a, float v) { now[a] = v; }
        public float Get(string a) { float v; return now.TryGetValue(a, out v) ? v : 0; }
        float Prev(string a) { float v; return prev.TryGetValue(a, out v) ? v : 0; }
        public bool Down(string a) { return Get(a) > 0 && !(Prev(a) > 0); }
        public bool NegDown(string a) { return Get(a) < 0 && !(Prev(a) < 0); }
        public void EndFrame() { prev = new Dictionary<string, float>(now); }
        public void Reset() { now.Clear(); prev.Clear(); }
    }

    public static class Input
    {
        static StandInDevice axes = new StandInDevice(), keys = new StandInDevice();

        public static void SetAxis(string axis, float value) { axes.Set(axis, value); }
        public static void SetButton(string button, bool down) { axes.Set(button, down ? 1 : 0); }
        public static void SetKey(KeyCode key, bool down) { keys.Set(key.ToString(), down ? 1 : 0); }

        /// <summary>
        /// Returns the raw value last set, and 0 for a name never set, unlike Unity, which eases
        /// keyboard axes in and out with sensitivity and gravity and throws for an axis not defined
        /// in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.Get(axisName); }
        public static bool GetButtonDown(string buttonName) { return axes.Down(buttonName); }
        public static bool GetKey(KeyCode key) { return keys.Get(key.ToString()) > 0; }

        internal static void StandInEndFrame()
        {
            axes.EndFrame(); keys.EndFrame();
        }
        internal static void StandInReset() { axes.Reset(); keys.Reset(); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Minus = 45, Equals = 61,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2
    }
}
