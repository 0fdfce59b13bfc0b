// Stand-in for UnityEngine.Physics and Physics2D (ray, line, sphere casts, overlap, the physics step with trigger and collision messages) on axis-aligned boxes: written from the game's calls and the documented behaviour, not the engine.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Every collider is treated as an axis-aligned box that never turns with its transform, so all
    /// queries and contacts test boxes, not the collider's real shape as in Unity. SphereCast
    /// sweeps a box grown by the radius, so it hits with square corners. OverlapSphere measures to
    /// the nearest point of each box.
    /// </summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        internal const float Skin = 0.005f, Touch = 0.01f, Friction = 0.6f;
        internal static readonly int[] Axes = { 1, 0, 2 };

        class PairEq : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) p, (Collider, Collider) q) =>
                ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2) || ReferenceEquals(p.Item1, q.Item2) && ReferenceEquals(p.Item2, q.Item1);
            public int GetHashCode((Collider, Collider) p) => RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
        }
        static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>(new PairEq()), touching = new HashSet<(Collider, Collider)>(new PairEq());

        internal static List<Collider> Live()
        {
            var l = new List<Collider>();
            foreach (var c in Object.StandInAll<Collider>()) if (c.Live) l.Add(c);
            return l;
        }

        internal static bool Under(Transform t, Transform p)
        {
            for (; t != null; t = t.parent) if (t == p) return true;
            return false;
        }

        static bool Takes(Collider c, int mask, QueryTriggerInteraction q) =>
            ((1 << c.gameObject.layer) & mask) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore);

        // Ray against box over the first dims axes: entry distance t (negative when the origin is inside) and the entry axis.
        internal static bool Slab(Vector3 o, Vector3 d, Box b, int dims, out float t, out int axis)
        {
            float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
            t = 0; axis = -1;
            for (int i = 0; i < dims; i++)
            {
                float oi = Box.A(o, i), di = Box.A(d, i), lo = Box.A(b.min, i), hi = Box.A(b.max, i);
                if (Mathf.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) return false; continue; }
                float a = (lo - oi) / di, e = (hi - oi) / di;
                if (a > e) { var s = a; a = e; e = s; }
                if (a > t0) { t0 = a; axis = i; }
                if (e < t1) t1 = e;
            }
            t = t0;
            return t0 <= t1 && t1 >= 0;
        }

        // Nearest box (grown by r) along dir that the start is not already inside.
        static bool Cast(Vector3 o, Vector3 dir, float r, out RaycastHit hit, float max, int mask, QueryTriggerInteraction q)
        {
            hit = default;
            float m = dir.magnitude;
            if (m < 1e-9f) return false;
            dir /= m;
            bool found = false;
            foreach (var c in Live())
            {
                if (!Takes(c, mask, q)) continue;
                var b = c.Box;
                if (!Slab(o, dir, b.Grow(r), 3, out float t, out int ax) || t < 0 || t > max || found && t >= hit.distance) continue;
                found = true;
                hit = new RaycastHit { c = c, distance = t, point = b.Clamp(o + dir * t), normal = Box.Set(Vector3.zero, ax, Box.A(dir, ax) > 0 ? -1f : 1f) };
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Cast(origin, direction, 0f, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Cast(start, end - start, 0f, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Linecast(start, end, out _, layerMask, queryTriggerInteraction);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Cast(origin, direction, radius, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var l = new List<Collider>();
            foreach (var c in Live())
                if (Takes(c, layerMask, queryTriggerInteraction) && (c.Box.Clamp(position) - position).magnitude <= radius) l.Add(c);
            return l.ToArray();
        }

        // Pushes me out of boxes it is sunk into deeper than the skin, along the shallowest way out.
        internal static Vector3 Depenetrate(ref Box me, List<Collider> others)
        {
            Vector3 push = Vector3.zero;
            foreach (var c in others)
            {
                var b = c.Box;
                if (!me.Overlaps(b, -Skin)) continue;
                int ax = 0; float best = float.PositiveInfinity, sign = 1f;
                foreach (int i in Axes)
                {
                    float up = Box.A(b.max, i) - Box.A(me.min, i), down = Box.A(me.max, i) - Box.A(b.min, i);
                    if (up < best) { best = up; ax = i; sign = 1f; }
                    if (down < best) { best = down; ax = i; sign = -1f; }
                }
                var d = Box.Set(Vector3.zero, ax, sign * (best + Skin));
                me.Shift(d);
                push += d;
            }
            return push;
        }

        // Moves me by d along ax, stopping a skin short of the nearest box ahead; blockers gets the boxes that stopped it.
        internal static float Sweep(ref Box me, int ax, float d, List<Collider> others, List<Collider> blockers)
        {
            blockers.Clear();
            float lim = Mathf.Abs(d);
            foreach (var c in others)
            {
                var b = c.Box;
                if (!me.Overlaps(b, 0f, ax)) continue;
                float gap = d > 0 ? Box.A(b.min, ax) - Box.A(me.max, ax) : Box.A(me.min, ax) - Box.A(b.max, ax);
                if (gap < -Skin) continue;
                float free = Mathf.Max(0f, gap - Skin);
                if (free >= Mathf.Abs(d)) continue;
                if (free < lim - 1e-5f) blockers.Clear();
                if (free <= lim + 1e-5f) { blockers.Add(c); lim = Mathf.Min(lim, free); }
            }
            float m = d > 0 ? lim : -lim;
            me.Shift(Box.Set(Vector3.zero, ax, m));
            return m;
        }

        /// <summary>
        /// Runs a much simpler step than Unity's solver. Bodies only translate and never rotate. A
        /// blocked axis has its velocity set to zero, with no bounce. Colliders of other
        /// rigidbodies act as fixed walls, so bodies never push each other or trade momentum, and
        /// mass plays no part in contacts.
        /// </summary>
        internal static void StandInStep()
        {
            float dt = Time.fixedDeltaTime;
            var all = Live();
            var blockers = new List<Collider>();
            foreach (var rb in new List<Rigidbody>(Object.StandInAll<Rigidbody>()))
            {
                if (rb == null || rb.isKinematic || !rb.gameObject.activeInHierarchy) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.velocity += rb.accel * dt;
                rb.accel = Vector3.zero;
                rb.stepVelocity = rb.velocity;
                bool has = false;
                Box me = default;
                var others = new List<Collider>();
                foreach (var c in all)
                {
                    if (c.isTrigger) continue;
                    if (c.attachedRigidbody != rb) others.Add(c);
                    else { me = has ? me.Union(c.Box) : c.Box; has = true; }
                }
                Vector3 move = rb.velocity * dt;
                if (has)
                {
                    move = Depenetrate(ref me, others);
                    bool resting = false;
                    foreach (int ax in Axes)
                    {
                        float d = Box.A(rb.velocity, ax) * dt;
                        if (d == 0) continue;
                        move = Box.Set(move, ax, Box.A(move, ax) + Sweep(ref me, ax, d, others, blockers));
                        if (blockers.Count > 0) { rb.velocity = Box.Set(rb.velocity, ax, 0f); resting |= ax == 1 && d < 0; }
                    }
                    // Contact friction: a body resting on a collider loses horizontal speed at Friction times gravity until it stops.
                    if (resting) rb.velocity -= Vector3.ClampMagnitude(new Vector3(rb.velocity.x, 0f, rb.velocity.z), Friction * gravity.magnitude * dt);
                }
                rb.transform.position += move;
            }

            var live = Live();
            var box = live.ConvertAll(c => c.Box);
            var body = live.ConvertAll(c => c.attachedRigidbody);
            var nowT = new HashSet<(Collider, Collider)>(new PairEq());
            var nowC = new HashSet<(Collider, Collider)>(new PairEq());
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (a.gameObject == b.gameObject) continue;
                    Rigidbody ra = body[i], rb = body[j];
                    if (ra != null && ra == rb) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        if ((ra != null || rb != null || a is CharacterController || b is CharacterController) && box[i].Overlaps(box[j], 0f)) nowT.Add((a, b));
                    }
                    else if ((ra != null && !ra.isKinematic || rb != null && !rb.isKinematic) && box[i].Overlaps(box[j], Touch)) nowC.Add((a, b));
                }
            Report(nowT, ref triggers, "OnTrigger");
            Report(nowC, ref touching, "OnCollision");
        }

        static void Report(HashSet<(Collider, Collider)> now, ref HashSet<(Collider, Collider)> old, string msg)
        {
            var was = old;
            old = now;
            foreach (var (a, b) in now)
            {
                string m = msg + (was.Contains((a, b)) ? "Stay" : "Enter");
                Send(a, b, m);
                Send(b, a, m);
            }
            foreach (var (a, b) in was)
                if (!now.Contains((a, b))) { Send(a, b, msg + "Exit"); Send(b, a, msg + "Exit"); }
        }

        // Sends msg to self's object (and its rigidbody's, if elsewhere) with the other collider or a Collision about it.
        static void Send(Collider self, Collider other, string msg)
        {
            if (self == null || !self.gameObject.activeInHierarchy) return;
            object arg = other;
            if (msg.StartsWith("OnCollision")) arg = Hit(self, other, !msg.EndsWith("Exit"));
            var go = self.gameObject;
            go.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
            var r = self.attachedRigidbody;
            if (r != null && r.gameObject != go && r.gameObject.activeInHierarchy) r.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
        }

        static Vector3 Vel(Collider c)
        {
            if (c == null) return Vector3.zero;
            var r = c.attachedRigidbody;
            if (r != null) return r.isKinematic ? Vector3.zero : r.stepVelocity;
            return c is CharacterController cc ? cc.velocity : Vector3.zero;
        }

        /// <summary>
        /// Gives at most one contact point, at the middle of the two boxes' overlap. Its normal
        /// lies along the thinnest overlap axis. Unity reports the contact points its solver finds.
        /// </summary>
        static Collision Hit(Collider self, Collider other, bool contact)
        {
            var k = new Collision { collider = other, rigidbody = other != null ? other.attachedRigidbody : null, relativeVelocity = Vel(other) - Vel(self) };
            if (!contact || other == null) return k;
            Box a = self.Box, b = other.Box;
            int ax = 0; float least = float.PositiveInfinity;
            Vector3 p = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float lo = Mathf.Max(Box.A(a.min, i), Box.A(b.min, i)), hi = Mathf.Min(Box.A(a.max, i), Box.A(b.max, i));
                p = Box.Set(p, i, (lo + hi) * 0.5f);
                if (hi - lo < least) { least = hi - lo; ax = i; }
            }
            var n = Box.Set(Vector3.zero, ax, Box.A(a.Center, ax) >= Box.A(b.Center, ax) ? 1f : -1f);
            k.contacts = new[] { new ContactPoint { point = p, normal = n, thisCollider = self, otherCollider = other } };
            return k;
        }

        internal static void StandInReset()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            triggers.Clear();
            touching.Clear();
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        // On the same boxes, in the xy plane; a ray that starts inside a box hits it at distance 0, as 2D queries do.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var h = new RaycastHit2D();
            float m = direction.magnitude;
            if (m < 1e-9f) return h;
            var d = direction / m;
            foreach (var c in Physics.Live())
            {
                if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
                if (!Physics.Slab(new Vector3(origin.x, origin.y, 0f), new Vector3(d.x, d.y, 0f), c.Box, 2, out float t, out int ax)) continue;
                t = Mathf.Max(t, 0f);
                if (t > distance || h.c != null && t >= h.distance) continue;
                h = new RaycastHit2D { c = c, distance = t, point = origin + d * t, normal = t == 0 || ax < 0 ? -d : (Vector2)Box.Set(Vector3.zero, ax, Box.A(d, ax) > 0 ? -1f : 1f) };
            }
            return h;
        }
    }
}
