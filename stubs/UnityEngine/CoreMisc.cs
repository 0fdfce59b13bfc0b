// Stand-in for UnityEngine's Time, Application, Resources, Debug, Screen, Cursor and inspector attributes: written from the documented behaviour, not the engine.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum CursorLockMode { None, Locked, Confined }

    public static class Time
    {
        internal static double t, ut;
        static float ts = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get => ts; set => ts = Math.Max(0, value); }
        public static int frameCount { get; internal set; }
        public static float time => (float)t;
        public static float unscaledTime => (float)ut;
        internal static void Advance(float dt) { unscaledDeltaTime = dt; deltaTime = dt * ts; t += deltaTime; ut += dt; frameCount++; }
        internal static void Reset() { t = ut = 0; ts = 1; deltaTime = unscaledDeltaTime = 0; fixedDeltaTime = 0.02f; frameCount = 0; }
    }

    public static class Application
    {
        public static string persistentDataPath => StandIn.PersistentDataPath;
        public static string dataPath => StandIn.DataPath;
        public static bool isPlaying => true;
        public static bool isLoadingLevel => StandIn.loading || StandIn.pending >= 0;
        public static int loadedLevel => StandIn.active;
        public static void LoadLevel(string name) => SceneManager.LoadScene(name);
        public static void Quit() => StandIn.Quitted = true;
    }

    // Missing art: Load gives a blank placeholder of the asked type named after the path (the same one for the same path).
    // Components come on a prefab GameObject (not in the scene). The game's only untyped Load is cast to AudioClip.
    public static class Resources
    {
        static readonly Dictionary<string, Object> got = new Dictionary<string, Object>();
        internal static void Clear() => got.Clear();
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object).Assembly.GetType("UnityEngine.AudioClip") ?? typeof(GameObject));
        public static Object Load(string path, Type t)
        {
            string k = t.FullName + ":" + path;
            if (got.TryGetValue(k, out var o) && o) return o;
            if (t.IsAbstract) return null;
            string n = path.Substring(path.LastIndexOf('/') + 1);
            bool m = StandIn.MakingPrefab;
            StandIn.MakingPrefab = true;
            try
            {
                if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
                {
                    var g = new GameObject(n);
                    o = t == typeof(GameObject) ? g : t == typeof(Transform) ? g.transform : g.AddComponent(t);
                }
                else { o = (Object)Object.New(t); o.name = n; }
            }
            finally { StandIn.MakingPrefab = m; }
            return got[k] = o;
        }
    }

    public static class Debug
    {
        public static List<string> StandInLog = new List<string>(), StandInWarnings = new List<string>(), StandInErrors = new List<string>();
        static void Put(List<string> l, string pre, object m)
        {
            string s = m == null ? "Null" : m.ToString();
            l.Add(s);
            if (StandIn.Echo) Console.WriteLine(pre + s);
        }
        public static void Log(object message) => Put(StandInLog, "", message);
        public static void LogWarning(object message) => Put(StandInWarnings, "Warning: ", message);
        public static void LogError(object message) => Put(StandInErrors, "Error: ", message);
        public static void LogException(Exception e) => Put(StandInErrors, "Error: ", e);
        /// <summary>
        /// Drawing and Break do nothing in this stub. In Unity, DrawRay and DrawLine draw lines in
        /// the Scene view, and Break pauses the editor.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0, bool depthTest = true) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0, bool depthTest = true) { }
        public static void Break() { }
        internal static void Reset() { StandInLog.Clear(); StandInWarnings.Clear(); StandInErrors.Clear(); }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }
        static Screen() { Reset(); }
        static Resolution R(int w, int h) => new Resolution { width = w, height = h, refreshRate = 60 };
        /// <summary>
        /// The list is fixed and always gives refreshRate 60, whatever the display. Unity reports
        /// the modes the monitor supports.
        /// </summary>
        public static Resolution[] resolutions => new[] { R(1280, 720), R(1600, 900), R(1920, 1080) };
        public static Resolution currentResolution => R(width, height);
        /// <summary>
        /// The new size shows at once here. Unity applies a resolution change only when the current
        /// frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        internal static void Reset() => SetResolution(1920, 1080, true);
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
        internal static void Reset() { lockState = CursorLockMode.None; visible = true; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The header text is dropped in this stub. Unity's attribute keeps it in a public header
    /// field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
