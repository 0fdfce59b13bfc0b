// Stand-in for UnityEngine's physics components (Collider and its kinds, CharacterController, Rigidbody) and hit data: written from the game's calls and the documented behaviour, not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    [System.Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    // A world axis-aligned box; every collider is one of these here.
    internal struct Box
    {
        public Vector3 min, max;
        public Box(Vector3 c, Vector3 s) { s = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)) * 0.5f; min = c - s; max = c + s; }
        public static float A(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
        public static Vector3 Set(Vector3 v, int i, float f) { if (i == 0) v.x = f; else if (i == 1) v.y = f; else v.z = f; return v; }
        public Vector3 Center => (min + max) * 0.5f;
        public void Shift(Vector3 d) { min += d; max += d; }
        public Box Grow(float r) { var g = this; var e = new Vector3(r, r, r); g.min -= e; g.max += e; return g; }
        public Box Union(Box o) => new Box { min = new Vector3(Mathf.Min(min.x, o.min.x), Mathf.Min(min.y, o.min.y), Mathf.Min(min.z, o.min.z)), max = new Vector3(Mathf.Max(max.x, o.max.x), Mathf.Max(max.y, o.max.y), Mathf.Max(max.z, o.max.z)) };
        // Overlap on every axis other than skip, with margin e (negative e asks for that much depth).
        public bool Overlaps(Box o, float e, int skip = -1)
        {
            for (int i = 0; i < 3; i++)
                if (i != skip && (A(min, i) >= A(o.max, i) + e || A(o.min, i) >= A(max, i) + e)) return false;
            return true;
        }
        public Vector3 Clamp(Vector3 p) => new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
    }

    public class Collider : Component
    {
        bool off;
        public bool enabled { get => !off; set => off = !value; }
        public bool isTrigger;
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r != null) return r; }
                return null;
            }
        }
        /// <summary>
        /// Built from the unrotated box, and returned even for a disabled collider or an inactive
        /// object, where Unity gives an empty Bounds.
        /// </summary>
        public Bounds bounds { get { var b = Box; return new Bounds(b.Center, b.max - b.min); } }
        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 WorldSize(Vector3 s) => Vector3.zero;
        internal Box Box => new Box(transform.TransformPoint(LocalCenter), WorldSize(transform.lossyScale));
        internal bool Live => this != null && !off && gameObject.activeInHierarchy;
        internal static float MaxAbs(float a, float b) => Mathf.Max(Mathf.Abs(a), Mathf.Abs(b));
        internal static Vector3 Capsule(float radius, float height, Vector3 s)
        {
            float d = 2f * radius * MaxAbs(s.x, s.z);
            return new Vector3(d, Mathf.Max(height * Mathf.Abs(s.y), d), d);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 WorldSize(Vector3 s) => new Vector3(size.x * s.x, size.y * s.y, size.z * s.z);
    }

    /// <summary>
    /// The capsule becomes a box as wide as its diameter and as tall as its height. There is no
    /// step offset or slope limit, so unlike Unity's controller, Move never climbs a step or slides
    /// along a slope; any side block simply stops that axis.
    /// </summary>
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        internal override Vector3 LocalCenter => center;
        internal override Vector3 WorldSize(Vector3 s) => Capsule(radius, height, s);

        // Moves by motion, y then x then z, stopping a skin short of non-trigger colliders outside its own hierarchy.
        // A hit's moveDirection is that of the blocked pass: straight down or up for a floor or ceiling, the level part of
        // the motion for a side. So a side hit never reads as a fall: Character sends HitWall for it, Player pushes a block.
        public CollisionFlags Move(Vector3 motion)
        {
            isGrounded = false;
            collisionFlags = CollisionFlags.None;
            if (!Live) return collisionFlags;
            var others = new List<Collider>();
            foreach (var c in Physics.Live())
                if (!c.isTrigger && !Physics.Under(c.transform, transform)) others.Add(c);
            Box me = Box;
            Vector3 moved = Physics.Depenetrate(ref me, others);
            var hits = new List<(Collider, Vector3, Vector3)>();
            var blockers = new List<Collider>();
            foreach (int ax in Physics.Axes)
            {
                float d = Box.A(motion, ax);
                if (d == 0) continue;
                float m = Physics.Sweep(ref me, ax, d, others, blockers);
                moved = Box.Set(moved, ax, Box.A(moved, ax) + m);
                if (blockers.Count == 0) continue;
                collisionFlags |= ax != 1 ? CollisionFlags.Sides : d < 0 ? CollisionFlags.Below : CollisionFlags.Above;
                if (ax == 1 && d < 0) isGrounded = true;
                foreach (var c in blockers) hits.Add((c, Box.Set(Vector3.zero, ax, d > 0 ? -1f : 1f), ax == 1 ? new Vector3(0, Mathf.Sign(d), 0) : new Vector3(motion.x, 0, motion.z).normalized));
            }
            transform.position += moved;
            velocity = Time.deltaTime > 0 ? moved / Time.deltaTime : Vector3.zero;
            foreach (var (c, n, dir) in hits)
            {
                if (c == null || this == null) continue;
                gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit
                {
                    controller = this, collider = c, point = c.Box.Clamp(me.Center), normal = n,
                    moveDirection = dir, moveLength = moved.magnitude
                }, SendMessageOptions.DontRequireReceiver);
            }
            return collisionFlags;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true, isKinematic;
        internal Vector3 accel, stepVelocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Force) accel += force / mass;
            else if (mode == ForceMode.Acceleration) accel += force;
            else if (mode == ForceMode.Impulse) velocity += force / mass;
            else velocity += force;
        }
    }

    public struct RaycastHit
    {
        internal Collider c;
        public Vector3 point, normal;
        public float distance;
        public Collider collider => c;
        public Transform transform => c != null ? c.transform : null;
        public Rigidbody rigidbody => c != null ? c.attachedRigidbody : null;
    }

    /// <summary>
    /// Unlike Unity's RaycastHit2D, it has no implicit conversion to bool, so test collider against
    /// null. Its collider is a 3D Collider, not a Collider2D.
    /// </summary>
    public struct RaycastHit2D
    {
        internal Collider c;
        public Vector2 point, normal;
        public float distance;
        public Collider collider => c;
        public Transform transform => c != null ? c.transform : null;
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
        public Collider thisCollider, otherCollider;
    }

    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts = new ContactPoint[0];
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
    }

    public class ControllerColliderHit
    {
        public CharacterController controller;
        public Collider collider;
        public Vector3 point, normal, moveDirection;
        public float moveLength;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }
}
