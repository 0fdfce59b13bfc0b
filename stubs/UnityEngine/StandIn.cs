// The host's part of the engine stand-in (not a Unity name): the frame loop, reset, scenes, prefabs and folders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class StandIn
    {
        internal static readonly List<GameObject> objs = new List<GameObject>();
        internal static readonly List<(Object o, double t)> doomed = new List<(Object, double)>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int active = -1, pending = -1;
        internal static bool loading;
        static string pdp, dp;

        // Prefabs: GameObjects made while MakingPrefab is true (or inside Prefab(...)) are assets, not scene objects: they get
        // no messages and no frames, Find*/FindObjectsOfType skip them, activeInHierarchy is false, GetComponent* works.
        // Instantiate gives a live clone, active if the prefab root's own activeSelf is true.
        public static bool MakingPrefab;
        public static T Prefab<T>(Func<T> build) where T : Object
        {
            bool m = MakingPrefab;
            MakingPrefab = true;
            try { return build(); } finally { MakingPrefab = m; }
        }

        public static bool Quitted;
        public static bool Echo = true;
        static string Dir(string p) { Directory.CreateDirectory(p); return p; }
        public static string PersistentDataPath { get => pdp ?? (pdp = Dir(Path.Combine(Path.GetTempPath(), "standin-data"))); set => pdp = Dir(value); }
        public static string DataPath { get => dp ?? Directory.GetCurrentDirectory(); set => dp = value; }

        public static void AddScene(string name, Action build) => scenes.Add((name, build));
        internal static string SceneName(int i) => i >= 0 && i < scenes.Count ? scenes[i].name : "";
        public static void LoadScene(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
            if (pending >= 0) LoadPending();
        }

        public static void Reset()
        {
            foreach (var g in objs) { g.dead = true; foreach (var c in g.comps) c.dead = true; }
            objs.Clear();
            doomed.Clear();
            Coroutine.all.Clear();
            scenes.Clear();
            active = pending = -1;
            loading = Quitted = MakingPrefab = false;
            Time.Reset();
            Debug.Reset();
            Screen.Reset();
            Cursor.Reset();
            Resources.Clear();
            Physics.StandInReset();
            Input.StandInReset();
            Rewired.ReInput.StandInReset();
            Steamworks.SteamUserStats.StandInReset();
            RenderSettings.StandInReset();
            Random.StandInReset();
        }

        public static void Run(float seconds, float dt = 1 / 60f)
        {
            for (int i = (int)Math.Ceiling(seconds / dt - 1e-4); i > 0; i--) Step(dt);
        }

        public static void Step(float dt)
        {
            foreach (var b in Behaviours())
                if (b.en && b.woke && !b.started && Live(b)) { b.started = true; MonoBehaviour.Call(b, "Start"); }
            Time.Advance(dt);
            if (Time.timeScale > 0)
            {
                // FixedUpdate and the physics step run exactly once per Step, with fixedDeltaTime
                // set to this frame's deltaTime, whereas Unity runs FixedUpdate zero or more times
                // per frame on a fixed timestep of its own.
                Time.fixedDeltaTime = Time.deltaTime;
                Each("FixedUpdate");
                Physics.StandInStep();
            }
            Each("Update");
            Coroutine.Tick(false);
            Each("LateUpdate");
            Coroutine.Tick(true);
            AI.NavMeshAgent.StandInStep();
            Input.StandInEndFrame();
            Rewired.ReInput.StandInEndFrame();
            for (double now = Time.t + 1e-6; ;)
            {
                var due = doomed.FindAll(d => d.t <= now);
                if (due.Count == 0) break;
                doomed.RemoveAll(d => d.t <= now);
                foreach (var d in due) if (d.o) Kill(d.o);
            }
            if (pending >= 0) LoadPending();
        }

        static bool Live(Behaviour b) => !b.dead && b.go.activeInHierarchy;
        static List<MonoBehaviour> Behaviours()
        {
            var l = new List<MonoBehaviour>();
            foreach (var g in objs) if (!g.asset) foreach (var c in g.comps) if (c is MonoBehaviour m) l.Add(m);
            return l;
        }
        static void Each(string n) { foreach (var b in Behaviours()) if (b.started && b.en && Live(b)) MonoBehaviour.Call(b, n); }

        // Destroys now, with OnDisable and OnDestroy (for components that woke), as at the end of a frame.
        internal static void Kill(Object o)
        {
            if (o is GameObject g)
            {
                var tree = new List<GameObject>(g.Tree(true));
                foreach (var x in tree) foreach (var c in x.comps.ToArray()) if (c is Behaviour b) b.Sleep();
                foreach (var x in tree) foreach (var c in x.comps.ToArray()) if (c is Behaviour b && b.woke && !b.dead) MonoBehaviour.Call(b, "OnDestroy");
                foreach (var x in tree)
                {
                    x.dead = true;
                    objs.Remove(x);
                    foreach (var c in x.comps) { c.dead = true; (c as MonoBehaviour)?.StopAllCoroutines(); }
                }
                g._t.par?.kids.Remove(g._t);
            }
            else if (o is Transform t) Debug.LogError("A Transform is not destroyed on its own; destroy the object '" + t.name + "' instead.");
            else if (o is Component c)
            {
                if (c is Behaviour b) { b.Sleep(); if (b.woke) MonoBehaviour.Call(b, "OnDestroy"); }
                c.dead = true;
                c.go.comps.Remove(c);
                (c as MonoBehaviour)?.StopAllCoroutines();
            }
            else o.dead = true;
        }

        static void LoadPending()
        {
            int i = pending;
            pending = -1;
            loading = true;
            try
            {
                foreach (var g in objs.ToArray()) if (!g.dead && !g.asset && !g.keep && g._t.par is null) Kill(g);
                active = i;
                scenes[i].build();
            }
            catch (Exception x) { Debug.LogException(x); }
            finally { loading = false; }
        }
    }
}
