// Stand-in for UnityEngine.MonoBehaviour, its messages and coroutines: written from the documented behaviour, not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        // Methods named n with at most one parameter, declared in the class or a base class (any access), most derived first,
        // one per parameter signature (so an override or a hiding method wins over the base one).
        static MethodInfo[] Methods(Type t, string n)
        {
            if (cache.TryGetValue((t, n), out var r)) return r;
            var l = new List<MethodInfo>();
            var seen = new HashSet<Type>();
            for (var x = t; x != null && x != typeof(MonoBehaviour); x = x.BaseType)
                foreach (var m in x.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != n || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length <= 1 && seen.Add(ps.Length == 0 ? typeof(void) : ps[0].ParameterType)) l.Add(m);
                }
            return cache[(t, n)] = l.ToArray();
        }
        static MethodInfo Find(Type t, string n) { foreach (var m in Methods(t, n)) if (m.GetParameters().Length == 0) return m; return null; }

        internal static void Call(Behaviour b, string n)
        {
            if (b is MonoBehaviour m) { var mi = Find(b.GetType(), n); if (mi != null) m.Run(mi, null); }
        }
        void Run(MethodInfo mi, object[] args)
        {
            try
            {
                if (mi.Invoke(this, args) is IEnumerator e && go.activeInHierarchy) StartCoroutine(e);
            }
            catch (TargetInvocationException x) { Debug.LogException(x.InnerException ?? x); }
        }

        // SendMessage rules: the overload whose parameter takes the argument's runtime type (the most specific one, no numeric
        // conversion) wins; a parameterless method also takes a message that carries an argument.
        internal bool Receive(string n, object v)
        {
            MethodInfo best = null, zero = null;
            Type bt = null;
            foreach (var m in Methods(GetType(), n))
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) { zero = zero ?? m; continue; }
                var p = ps[0].ParameterType;
                bool fits = v == null ? !p.IsValueType || Nullable.GetUnderlyingType(p) != null : p.IsInstanceOfType(v);
                if (fits && (best == null || bt.IsAssignableFrom(p))) { best = m; bt = p; }
            }
            var mi = v != null ? best ?? zero : zero ?? best;
            if (mi == null) return false;
            Run(mi, mi.GetParameters().Length == 0 ? null : new[] { v });
            return true;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("No coroutine started on '" + name + "': its object is not active.");
                return null;
            }
            var c = new Coroutine(this, routine);
            c.Run();
            return c;
        }
        public void StopAllCoroutines() { foreach (var c in Coroutine.all.ToArray()) if (c.o == this) c.Stop(); }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // A running coroutine. k: 0 = next frame, 1 = scaled time t, 3 = end of frame, 4 = waits for another.
    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();
        internal readonly MonoBehaviour o;
        internal readonly IEnumerator e;
        internal int k, f;
        internal double t;
        internal bool done;
        Coroutine sub;
        readonly List<Coroutine> waiters = new List<Coroutine>();
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { o = owner; e = routine; all.Add(this); }

        internal void Stop() { if (done) return; done = true; all.Remove(this); sub?.Stop(); }

        internal void Run()
        {
            while (!done)
            {
                if (o.dead) { Stop(); return; }
                bool more;
                try { more = e.MoveNext(); } catch (Exception x) { Debug.LogException(x); more = false; }
                if (done) return;
                if (!more)
                {
                    done = true;
                    all.Remove(this);
                    foreach (var w in waiters) if (!w.done && w.k == 4) { w.sub = null; w.Run(); }
                    return;
                }
                object y = e.Current;
                f = Time.frameCount;
                if (y is IEnumerator n)
                {
                    var c = new Coroutine(o, n);
                    sub = c;
                    c.Run();
                    if (c.done) { sub = null; continue; }
                    y = c;
                }
                if (y is Coroutine w2) { if (w2.done) k = 0; else { w2.waiters.Add(this); k = 4; } }
                else if (y is WaitForSeconds s) { k = 1; t = Time.t + s.s; }
                else k = y is WaitForEndOfFrame ? 3 : 0;
                return;
            }
        }

        internal static void Tick(bool endOfFrame)
        {
            foreach (var c in all.ToArray())
            {
                if (c.done) continue;
                if (endOfFrame ? c.k == 3 : c.f < Time.frameCount && (c.k == 0 || c.k == 1 && Time.t >= c.t - 1e-6)) c.Run();
            }
        }
    }
}
