// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour, Instantiate): written from the documented behaviour, not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050
namespace UnityEngine
{
    public class Object
    {
        static int ids;
        internal bool dead;
        readonly int id = ++ids;
        string nm = "";
        public virtual string name { get => nm; set => nm = value; }
        public override string ToString() => dead ? "null" : name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => o is Object b ? this == b : o is null && dead;
        public override int GetHashCode() => id;
        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || b.dead;
            if (b is null) return a.dead;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.dead;

        public static void Destroy(Object o) => Destroy(o, 0);
        /// <summary>
        /// No asset check is made here, so a loaded prefab or other placeholder is queued like any
        /// scene object. Unity refuses to destroy an asset with Destroy and logs an error.
        /// </summary>
        public static void Destroy(Object o, float t) { if (o) StandIn.doomed.Add((o, Time.t + Math.Max(t, 0))); }
        public static void DontDestroyOnLoad(Object o)
        {
            var g = o as GameObject ?? (o as Component)?.go;
            if (!g) return;
            if (g._t.par is object) { Debug.LogWarning("'" + g.name + "' has a parent, so it is not kept across scene loads: only a root object is."); return; }
            g.Keep(true);
        }

        public static T FindObjectOfType<T>() where T : Object { foreach (var x in All<T>(true)) return x; return null; }
        public static T[] FindObjectsOfType<T>() where T : Object => new List<T>(All<T>(true)).ToArray();
        internal static IEnumerable<T> StandInAll<T>() where T : Object => All<T>(false);
        internal static IEnumerable<T> All<T>(bool active) where T : Object
        {
            foreach (var g in StandIn.objs.ToArray())
            {
                if (g.dead || g.asset || active && !g.activeInHierarchy) continue;
                if (g is T t) yield return t;
                foreach (var c in g.comps.ToArray()) if (!c.dead && c is T u) yield return u;
            }
        }

        public static Object Instantiate(Object o) => Clone(o, null, 0, default, default);
        public static Object Instantiate(Object o, Vector3 p, Quaternion r) => Clone(o, null, 1, p, r);
        public static Object Instantiate(Object o, Vector3 p, Quaternion r, Transform parent) => Clone(o, parent, 1, p, r);
        public static Object Instantiate(Object o, Transform parent) => Clone(o, parent, 0, default, default);
        public static Object Instantiate(Object o, Transform parent, bool worldSpace) => Clone(o, parent, worldSpace ? 2 : 0, default, default);
        public static T Instantiate<T>(T o) where T : Object => (T)Clone(o, null, 0, default, default);
        public static T Instantiate<T>(T o, Vector3 p, Quaternion r) where T : Object => (T)Clone(o, null, 1, p, r);
        public static T Instantiate<T>(T o, Vector3 p, Quaternion r, Transform parent) where T : Object => (T)Clone(o, parent, 1, p, r);
        public static T Instantiate<T>(T o, Transform parent) where T : Object => (T)Clone(o, parent, 0, default, default);
        public static T Instantiate<T>(T o, Transform parent, bool worldSpace) where T : Object => (T)Clone(o, parent, worldSpace ? 2 : 0, default, default);

        // Clones like Unity's serializer: the whole GameObject hierarchy with its components; for the game's own types the public
        // and [SerializeField] fields of serializable types (primitives, enums, strings, Unity objects, stand-in structs,
        // [Serializable] classes/structs, 1-D arrays and List<T> of those) are copied deep, for stand-in types every such field.
        // References to objects inside the cloned hierarchy point at the copies; other fields keep the new instance's initializers.
        // Unlike Unity, shared references and runtime subclasses of plain data are kept (no duplication, no slicing).
        // place: 0 = keep local values (world pose when there is no parent), 1 = at p/r, 2 = keep the original's world pose.
        static Object Clone(Object o, Transform parent, int place, Vector3 p, Quaternion r)
        {
            if (!o) throw new ArgumentException("Instantiate was given no object to copy.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var src = o as GameObject ?? (o as Component)?.go;
            if (src is null)
            {
                var c = (Object)New(o.GetType());
                map[o] = c;
                CopyFields(o, c, map);
                c.name = o.name + "(Clone)";
                return c;
            }
            var pairs = new List<(Component, Component)>();
            var root = CloneGO(src, map, pairs);
            foreach (var (a, b) in pairs) CopyFields(a, b, map);
            root.name = src.name + "(Clone)";
            Transform t = root._t, s = src._t;
            if (parent is object) { t.par = parent; parent.kids.Add(t); root.Keep(parent.go.keep); }
            if (place == 1) { t.position = p; t.rotation = r; }
            else if (place == 2 || parent is null) { t.position = s.position; t.rotation = s.rotation; }
            root.Activate();
            return (Object)map[o];
        }

        static GameObject CloneGO(GameObject s, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(s.name, s._t is RectTransform, true) { tag = s.tag, layer = s.layer, on = s.on };
            map[s] = g;
            Transform st = s._t, gt = g._t;
            map[st] = gt;
            gt.lp = st.lp; gt.lr = st.lr; gt.ls = st.ls;
            if (st is RectTransform a) { var b = (RectTransform)gt; b.anchorMin = a.anchorMin; b.anchorMax = a.anchorMax; b.sizeDelta = a.sizeDelta; b.pivot = a.pivot; }
            foreach (var c in s.comps)
            {
                if (c is Transform) continue;
                var n = (Component)New(c.GetType());
                n.go = g;
                if (c is Behaviour cb) ((Behaviour)n).en = cb.en;
                g.comps.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var k in st.kids)
            {
                var kg = CloneGO(k.go, map, pairs);
                kg._t.par = gt;
                gt.kids.Add(kg._t);
            }
            return g;
        }

        static readonly Assembly Stubs = typeof(Object).Assembly;
        static void CopyFields(object a, object b, Dictionary<object, object> map)
        {
            for (var t = a.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool stub = t.Assembly == Stubs;
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (stub || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Ser(f.FieldType))
                        f.SetValue(b, Copy(f.GetValue(a), map));
            }
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool Item(Type e) => !e.IsArray && !IsList(e) && Ser(e);
        static bool Ser(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Item(t.GetElementType());
            if (IsList(t)) return Item(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(object).Assembly || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsValueType && t.Assembly == Stubs || (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v is null || v is string || v is Enum || v.GetType().IsPrimitive) return v;
            if (map.TryGetValue(v, out var m)) return m;
            var t = v.GetType();
            if (v is Object || t.IsValueType && t.Assembly == Stubs) return v;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map), i);
                return n;
            }
            if (IsList(t))
            {
                var n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (var x in (IList)v) n.Add(Copy(x, map));
                return n;
            }
            if (!Ser(t)) return v;
            var o = New(t);
            if (!t.IsValueType) map[v] = o;
            CopyFields(v, o, map);
            return o;
        }

        internal static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var c0 = t.GetConstructor(any, null, Type.EmptyTypes, null);
            if (c0 != null)
                try { return c0.Invoke(null); } catch (TargetInvocationException x) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(x.InnerException).Throw(); }
            var cs = t.GetConstructors(any);
            Array.Sort(cs, (a, b) => a.GetParameters().Length - b.GetParameters().Length);
            foreach (var c in cs)
            {
                var ps = c.GetParameters();
                var args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++) args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
                try { return c.Invoke(args); } catch (TargetInvocationException) { }
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform _t;
        internal bool on = true, asset, keep;
        string tg = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, true) { }
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, true)
        {
            foreach (var t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }
        internal GameObject(string n, bool rect, bool raw)
        {
            name = n;
            asset = StandIn.MakingPrefab;
            _t = rect ? new RectTransform() : new Transform();
            _t.go = this;
            comps.Add(_t);
            StandIn.objs.Add(this);
        }

        public Transform transform => _t;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is stored as a tag, and null becomes Untagged. Unity throws when you set a
        /// tag that is not defined in the project.
        /// </summary>
        public string tag { get => tg; set => tg = value ?? "Untagged"; }
        public int layer { get; set; }
        /// <summary>
        /// A tag that is not defined just compares false here. Unity reports such a tag as not
        /// defined.
        /// </summary>
        public bool CompareTag(string t) => tg == t;
        public bool activeSelf => on;
        public bool activeInHierarchy => !dead && Chain(false);
        internal bool Chain(bool anyAsset) => on && (anyAsset || !asset) && (_t.par is null || _t.par.go.Chain(anyAsset));

        public void SetActive(bool v)
        {
            if (on == v) return;
            bool was = activeInHierarchy;
            on = v;
            if (activeInHierarchy != was) { if (v) Activate(); else Deactivate(); }
        }
        internal void Activate()
        {
            if (!activeInHierarchy) return;
            foreach (var c in comps.ToArray())
            {
                if (!activeInHierarchy) return;
                if (c is Behaviour b && !b.dead) b.Wake();
            }
            foreach (var k in _t.kids.ToArray()) k.go.Activate();
        }
        internal void Deactivate()
        {
            foreach (var c in comps.ToArray())
                if (c is Behaviour b) { b.Sleep(); (b as MonoBehaviour)?.StopAllCoroutines(); }
            foreach (var k in _t.kids.ToArray()) k.go.Deactivate();
        }
        internal void Keep(bool v) { keep = v; foreach (var k in _t.kids) k.go.Keep(v); }
        internal IEnumerable<GameObject> Tree(bool inactive)
        {
            if (!inactive && !Chain(true)) yield break;
            yield return this;
            foreach (var k in _t.kids.ToArray()) foreach (var g in k.go.Tree(inactive)) yield return g;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            if (t == typeof(Transform)) return null;
            if (t == typeof(RectTransform)) return MakeRect();
            var c = (Component)New(t);
            c.go = this;
            comps.Add(c);
            if (activeInHierarchy && c is Behaviour b) b.Wake();
            return c;
        }
        RectTransform MakeRect()
        {
            if (_t is RectTransform r) return r;
            var n = new RectTransform { go = this, lp = _t.lp, lr = _t.lr, ls = _t.ls, par = _t.par };
            if (n.par is object) n.par.kids[n.par.kids.IndexOf(_t)] = n;
            foreach (var k in _t.kids) { k.par = n; n.kids.Add(k); }
            comps[comps.IndexOf(_t)] = n;
            _t.dead = true;
            _t = n;
            return n;
        }

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
        public Component GetComponent(Type t) { foreach (var c in comps) if (t.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in comps) if (c is T t) l.Add(t); return l.ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (var g in Tree(includeInactive)) { var c = g.GetComponent<T>(); if (c != null) return c; }
            return default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            foreach (var g in Tree(includeInactive)) l.AddRange(g.GetComponents<T>());
            return l.ToArray();
        }
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = _t; t is object; t = t.par)
                if (includeInactive || t.go.Chain(true)) { var c = t.go.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        public void SendMessage(string n, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => Msg(n, v, o, 0);
        public void SendMessage(string n, SendMessageOptions o) => Msg(n, null, o, 0);
        public void BroadcastMessage(string n, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => Msg(n, v, o, 1);
        public void BroadcastMessage(string n, SendMessageOptions o) => Msg(n, null, o, 1);
        public void SendMessageUpwards(string n, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => Msg(n, v, o, 2);
        public void SendMessageUpwards(string n, SendMessageOptions o) => Msg(n, null, o, 2);
        void Msg(string n, object v, SendMessageOptions o, int mode)
        {
            bool got = false;
            if (mode == 1) foreach (var g in Tree(false)) got |= g.Recv(n, v);
            else if (mode == 2) for (var t = _t; t is object; t = t.par) got |= t.go.Recv(n, v);
            else got = Recv(n, v);
            if (!got && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + n + " has no receiver!");
        }
        bool Recv(string n, object v)
        {
            bool got = false;
            if (activeInHierarchy)
                foreach (var c in comps.ToArray()) if (c is MonoBehaviour b && !b.dead) got |= b.Receive(n, v);
            return got;
        }

        public static GameObject Find(string n)
        {
            var parts = n.Split('/');
            bool rooted = n.StartsWith("/");
            string first = rooted ? parts[1] : parts[0], rest = string.Join("/", parts, rooted ? 2 : 1, parts.Length - (rooted ? 2 : 1));
            foreach (var g in StandIn.objs.ToArray())
            {
                if (g.dead || g.asset || g.name != first || rooted && g._t.par is object) continue;
                var t = rest.Length > 0 ? g._t.Find(rest) : g._t;
                if (t is object && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var g in All<GameObject>(true)) if (g.tg == tag) return g;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?._t;
        public override string name { get => go?.name; set { if (go is object) go.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.CompareTag(t);
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type t) => go.GetComponent(t);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
        public void SendMessage(string n, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => go.SendMessage(n, v, o);
        public void SendMessage(string n, SendMessageOptions o) => go.SendMessage(n, o);
        public void BroadcastMessage(string n, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(n, v, o);
        public void BroadcastMessage(string n, SendMessageOptions o) => go.BroadcastMessage(n, o);
        public void SendMessageUpwards(string n, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => go.SendMessageUpwards(n, v, o);
        public void SendMessageUpwards(string n, SendMessageOptions o) => go.SendMessageUpwards(n, o);
    }

    public class Behaviour : Component
    {
        internal bool en = true, woke, onEn, started;
        public bool enabled
        {
            get => en;
            set
            {
                if (en == value) return;
                en = value;
                if (!dead && go is object && go.activeInHierarchy) { if (value) Wake(); else Sleep(); }
            }
        }
        internal void Wake()
        {
            if (!woke) { woke = true; MonoBehaviour.Call(this, "Awake"); }
            if (en && !onEn && !dead && go.activeInHierarchy) { onEn = true; MonoBehaviour.Call(this, "OnEnable"); }
        }
        internal void Sleep() { if (onEn) { onEn = false; MonoBehaviour.Call(this, "OnDisable"); } }
    }
}
