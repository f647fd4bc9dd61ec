// Stand-in for the game engine (UnityEngine): physics. Colliders are simple shapes (sphere, box,
// capsule; a CharacterController is an upright capsule, a WheelCollider a sphere); rigidbodies move by
// velocity and gravity and rest on non-moving colliders; Raycast/Linecast/CheckSphere with layer masks;
// OnTriggerEnter/OnCollisionEnter once when two colliders start to touch. Not a physics engine: no
// joints, no body-against-body response, inertia is the mass.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which also has ForceMode.VelocityChange (2), this stub has no such member; any
    /// other value falls to the default branch of Rigidbody.VelocityChange and is used unchanged.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1 }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezeAll = 126
    }

    public struct LayerMask
    {
        int mask;
        static readonly string[] names = new string[32];
        static LayerMask() { ResetNames(); }
        internal static void ResetNames()
        {
            Array.Clear(names, 0, names.Length);
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
        }

        /// <summary>
        /// Read-only here, unlike Unity, whose LayerMask.value can also be set.
        /// </summary>
        public int value { get { return mask; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int v) { LayerMask m; m.mask = v; return m; }

        /// <summary>Host side: names a user layer (the editor's tags-and-layers settings).</summary>
        internal static void SetLayerName(int layer, string name) { names[layer] = name; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    /// <summary>
    /// Unity's Collision also gives gameObject, contacts and relativeVelocity; this stub fills in
    /// only the other collider, and rigidbody and transform are derived from it.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
        public Transform transform { get { Rigidbody rb = rigidbody; return rb ? rb.transform : collider.transform; } }
    }

    /// <summary>
    /// Unity's RaycastHit also has distance, triangleIndex and other members; this stub fills in
    /// only point, normal and collider.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
        /// <summary>The rigidbody's transform when the collider has one, else the collider's.</summary>
        public Transform transform { get { if (!collider) return null; Rigidbody rb = rigidbody; return rb ? rb.transform : collider.transform; } }
    }

    // ---------------------------------------------------------------- colliders

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>The nearest Rigidbody on this object or above it.</summary>
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        internal virtual bool GetShape(out Shape s) { s = default(Shape); return false; }

        internal static float MaxAbs(Vector3 v) { return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z))); }
        internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override bool GetShape(out Shape s) { s = Shape.Sphere(transform.TransformPoint(center), radius * MaxAbs(transform.lossyScale)); return true; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override bool GetShape(out Shape s)
        {
            s = Shape.Box(transform.TransformPoint(center), Abs(Vector3.Scale(size, transform.lossyScale)) * 0.5f, transform.rotation);
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;   // 0 X, 1 Y, 2 Z (local axis)
        internal override bool GetShape(out Shape s)
        {
            Vector3 sc = Abs(transform.lossyScale);
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float along = direction == 0 ? sc.x : direction == 2 ? sc.z : sc.y;
            float across = direction == 0 ? Math.Max(sc.y, sc.z) : direction == 2 ? Math.Max(sc.x, sc.y) : Math.Max(sc.x, sc.z);
            s = Shape.Capsule(transform.TransformPoint(center), transform.rotation * axis, height * along, radius * across);
            return true;
        }
    }

    public struct WheelFrictionCurve
    {
        public float stiffness;
    }

    /// <summary>
    /// Stands in as a sphere of its radius (the car rests on it); wheels roll, so no sliding friction.
    /// There is no tyre model: forwardFriction is kept as set (the car package drives the body).
    /// </summary>
    public class WheelCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { stiffness = 1f };
        internal override bool GetShape(out Shape s) { s = Shape.Sphere(transform.TransformPoint(center), radius * MaxAbs(transform.lossyScale)); return true; }
    }

    /// <summary>An upright capsule moved only by Move; it slides along what it meets and stands on what is below.</summary>
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public bool isGrounded { get; private set; }

        internal override bool GetShape(out Shape s)
        {
            Vector3 sc = Abs(transform.lossyScale);
            s = Shape.Capsule(transform.TransformPoint(center), Vector3.up, height * sc.y, radius * Math.Max(sc.x, sc.z));
            return true;
        }

        /// <summary>Does nothing on a disabled controller (the engine only warns).</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled) return CollisionFlags.None;
            Vector3 start = transform.position;
            // Unlike Unity, which sweeps the capsule along the motion and stops at what it meets,
            // the whole motion is applied at once and overlaps are then pushed out in up to four
            // passes, so a motion longer than a thin collider is thick can end beyond it; there is
            // no step offset or skin width either.
            transform.position = start + motion;
            CollisionFlags flags = CollisionFlags.None;
            const float groundY = 0.7071f;   // walkable up to the engine's default 45-degree slope limit
            List<Collider> others = new List<Collider>();
            foreach (Collider c in Physics.LiveColliders())
                if (c != this && !c.isTrigger && !Physics.IsUnder(c.transform, transform))
                    others.Add(c);
            for (int iter = 0; iter < 4; iter++)
            {
                bool pushed = false;
                foreach (Collider c in others)
                {
                    Shape me, other;
                    if (!c || !GetShape(out me) || !c.GetShape(out other)) continue;
                    Vector3 n, p; float depth;
                    if (!Shape.Penetrate(me, other, 0.001f, out n, out depth, out p)) continue;
                    if (n.y > 0.5f) flags |= CollisionFlags.Below;
                    else if (n.y < -0.5f) flags |= CollisionFlags.Above;
                    else flags |= CollisionFlags.Sides;
                    if (depth <= 0f) continue;
                    // Walkable ground lifts straight up, so standing on a slope does not slide.
                    transform.position += n.y >= groundY ? Vector3.up * (depth / n.y) : n * depth;
                    pushed = true;
                }
                if (!pushed) break;
            }
            isGrounded = (flags & CollisionFlags.Below) != 0;
            return flags;
        }
    }

    /// <summary>Joints are not simulated: ragdoll bones fall each on its own.</summary>
    public class Joint : Component { }

    public class CharacterJoint : Joint { }

    // ---------------------------------------------------------------- rigidbody

    public class Rigidbody : Component
    {
        Vector3 v, w;
        bool kinematic, sleeping;
        internal Vector3 pendingVelocity, pendingAngular;   // applied at the next step
        public float mass = 1f;
        public float drag = 0f;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        public float maxDepenetrationVelocity = 1e32f;   // kept; resolution here moves out at once

        public Vector3 velocity { get { return v; } set { v = value; if (value != Vector3.zero) sleeping = false; } }
        public Vector3 angularVelocity { get { return w; } set { w = value; if (value != Vector3.zero) sleeping = false; } }
        public bool isKinematic { get { return kinematic; } set { if (kinematic && !value) sleeping = false; kinematic = value; } }
        public bool IsSleeping() { return sleeping; }
        internal bool Sleeping { get { return sleeping; } set { sleeping = value; if (value) { v = Vector3.zero; w = Vector3.zero; } } }

        /// <summary>Ignored on a kinematic body (as in the engine); takes effect at the next physics step.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (kinematic) return;
            pendingVelocity += VelocityChange(force, mode);
            sleeping = false;
        }

        /// <summary>Inertia is taken as the mass about every axis.</summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (kinematic) return;
            pendingAngular += VelocityChange(torque, mode);
            sleeping = false;
        }

        Vector3 VelocityChange(Vector3 v, ForceMode mode)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: return v / m * Time.fixedDeltaTime;
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / m;
                default: return v;
            }
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.rotation * torque, mode); }

        /// <summary>Moves the body there at once.</summary>
        public void MovePosition(Vector3 position) { transform.position = position; sleeping = false; }
    }

    // ---------------------------------------------------------------- queries and simulation

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers = true;

        const float ContactMargin = 0.01f;
        const float SleepEnergy = 0.005f;
        const float Friction = 0.6f;
        static HashSet<long> touching = new HashSet<long>();

        /// <summary>Host side, for a fresh engine: default gravity and query setting, no contacts, built-in layer names only.</summary>
        internal static void ResetState()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            queriesHitTriggers = true;
            touching.Clear();
            LayerMask.ResetNames();
        }

        internal static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>()) if (c && c.enabled) list.Add(c);
            return list;
        }

        internal static bool IsUnder(Transform t, Transform root)
        {
            for (; t != null; t = t.parent) if (t == root) return true;
            return false;
        }

        static bool Accepts(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if ((layerMask & (1 << c.gameObject.layer)) == 0) return false;
            if (c.isTrigger && (q == QueryTriggerInteraction.Ignore || (q == QueryTriggerInteraction.UseGlobal && !queriesHitTriggers))) return false;
            return true;
        }

        /// <summary>The nearest collider the ray enters; a collider holding the ray's origin is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            float best = maxDistance;
            Vector3 dir = ray.direction;
            if (dir.sqrMagnitude < 1e-12f) return false;
            foreach (Collider c in LiveColliders())
            {
                Shape s; float t; Vector3 n;
                if (!Accepts(c, layerMask, queryTriggerInteraction) || !c.GetShape(out s)) continue;
                if (s.Raycast(ray.origin, dir, out t, out n) && t <= best)
                {
                    best = t; found = true;
                    hitInfo = new RaycastHit { point = ray.origin + dir * t, normal = n, collider = c };
                }
            }
            return found;
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask, queryTriggerInteraction);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 d = end - start;
            float len = d.magnitude;
            if (len < 1e-6f) { hitInfo = default(RaycastHit); return false; }
            return Raycast(new Ray(start, d), out hitInfo, len, layerMask, queryTriggerInteraction);
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Shape ball = Shape.Sphere(position, radius);
            foreach (Collider c in LiveColliders())
            {
                Shape s; Vector3 n, p; float depth;
                if (Accepts(c, layerMask, queryTriggerInteraction) && c.GetShape(out s) && Shape.Penetrate(ball, s, 0f, out n, out depth, out p))
                    return true;
            }
            return false;
        }

        static long PairKey(Collider a, Collider b)
        {
            int i = a.GetInstanceID(), j = b.GetInstanceID();
            if (i > j) { int k = i; i = j; j = k; }
            return ((long)i << 32) ^ (uint)j;
        }

        /// <summary>
        /// Called by the host each fixed step after FixedUpdate: moves the free rigidbodies and sends
        /// OnTriggerEnter / OnCollisionEnter for colliders that started touching.
        /// </summary>
        internal static void Simulate(float dt)
        {
            List<Collider> cols = LiveColliders();
            Dictionary<Collider, Rigidbody> bodyOf = new Dictionary<Collider, Rigidbody>();
            Dictionary<Rigidbody, List<Collider>> partsOf = new Dictionary<Rigidbody, List<Collider>>();
            foreach (Collider c in cols)
            {
                Rigidbody rb = c.attachedRigidbody;
                bodyOf[c] = rb;
                if (rb == null) continue;
                List<Collider> parts;
                if (!partsOf.TryGetValue(rb, out parts)) partsOf[rb] = parts = new List<Collider>();
                parts.Add(c);
            }
            // What free bodies rest on and bump into: colliders without a body or with a kinematic one.
            List<Collider> solid = new List<Collider>();
            foreach (Collider c in cols)
                if (!c.isTrigger && (bodyOf[c] == null || bodyOf[c].isKinematic)) solid.Add(c);

            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                if (!rb) continue;
                if (rb.isKinematic) { rb.pendingVelocity = rb.pendingAngular = Vector3.zero; continue; }
                List<Collider> parts;
                if (!partsOf.TryGetValue(rb, out parts)) parts = new List<Collider>();
                Step(rb, parts, solid, dt);
            }

            // Contacts: pairs where one side has a body (a CharacterController counts for triggers).
            HashSet<long> now = new HashSet<long>();
            List<Action> messages = new List<Action>();
            Shape[] shapes = new Shape[cols.Count];
            bool[] hasShape = new bool[cols.Count];
            for (int i = 0; i < cols.Count; i++) hasShape[i] = cols[i] && cols[i].GetShape(out shapes[i]);
            for (int i = 0; i < cols.Count; i++)
            {
                if (!hasShape[i]) continue;
                for (int j = i + 1; j < cols.Count; j++)
                {
                    if (!hasShape[j]) continue;
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = bodyOf[a], rbb = bodyOf[b];
                    if (ra != null && ra == rbb) continue;
                    if (a is WheelCollider || b is WheelCollider) continue;   // wheels raise no contact messages
                    bool trigger = a.isTrigger || b.isTrigger;
                    // Unlike Unity, where collision messages need a non-kinematic rigidbody on one
                    // side, any rigidbody counts here, so a kinematic body touching a static
                    // collider also gets OnCollisionEnter.
                    bool bodied = ra != null || rbb != null || (trigger && (a is CharacterController || b is CharacterController));
                    if (!bodied) continue;
                    Vector3 n, p; float depth;
                    if (!Shape.Penetrate(shapes[i], shapes[j], ContactMargin, out n, out depth, out p)) continue;
                    long key = PairKey(a, b);
                    now.Add(key);
                    // Only the start of a contact is reported: Unity's OnTriggerStay,
                    // OnTriggerExit, OnCollisionStay and OnCollisionExit have no counterpart in
                    // this stub.
                    if (touching.Contains(key)) continue;
                    if (trigger)
                        messages.Add(() => { SendBoth(a, ra, "OnTriggerEnter", b); SendBoth(b, rbb, "OnTriggerEnter", a); });
                    else
                    {
                        Collision toA = new Collision { collider = b };
                        Collision toB = new Collision { collider = a };
                        messages.Add(() => { SendBoth(a, ra, "OnCollisionEnter", toA); SendBoth(b, rbb, "OnCollisionEnter", toB); });
                    }
                }
            }
            touching = now;
            foreach (Action m in messages) m();
        }

        /// <summary>To the collider's object, and to its body's object when that is another one.</summary>
        static void SendBoth(Collider c, Rigidbody rb, string message, object arg)
        {
            if (!c) return;
            GameObject go = c.gameObject;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (rb && rb.gameObject != go) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        static void Step(Rigidbody rb, List<Collider> parts, List<Collider> solid, float dt)
        {
            Vector3 v = rb.velocity + rb.pendingVelocity, w = rb.angularVelocity + rb.pendingAngular;
            rb.pendingVelocity = rb.pendingAngular = Vector3.zero;
            if (rb.IsSleeping())
            {
                if (v == Vector3.zero && w == Vector3.zero && (!rb.useGravity || Supported(rb, parts, solid))) return;
                rb.Sleeping = false;
            }
            RigidbodyConstraints k = rb.constraints;
            if (rb.useGravity) v += gravity * dt;
            if (rb.drag > 0f) v *= 1f / (1f + rb.drag * dt);
            w *= 1f / (1f + 0.05f * dt);   // the engine's default angular drag
            v = Freeze(v, k, RigidbodyConstraints.FreezePositionX, RigidbodyConstraints.FreezePositionY, RigidbodyConstraints.FreezePositionZ);
            w = Freeze(w, k, RigidbodyConstraints.FreezeRotationX, RigidbodyConstraints.FreezeRotationY, RigidbodyConstraints.FreezeRotationZ);

            Transform t = rb.transform;
            bool grounded = false;
            // Fast bodies move in slices of at most 10 cm so they do not pass through thin colliders.
            int slices = Math.Max(1, Math.Min(10, (int)Math.Ceiling(v.magnitude * dt / 0.1f)));
            float h = dt / slices;
            for (int slice = 0; slice < slices; slice++)
            {
                t.position += v * h;
                float angle = w.magnitude * h * Mathf.Rad2Deg;
                if (angle > 1e-4f) t.rotation = Quaternion.AngleAxis(angle, w.normalized) * t.rotation;
                grounded |= Resolve(t, parts, solid, ref v, ref w);
            }
            rb.velocity = v;
            rb.angularVelocity = w;
            if (0.5f * (v.sqrMagnitude + w.sqrMagnitude) < SleepEnergy && (grounded || !rb.useGravity)) rb.Sleeping = true;
        }

        /// <summary>Pushes the body out of the solid colliders it overlaps; true when one holds it from below.</summary>
        static bool Resolve(Transform t, List<Collider> parts, List<Collider> solid, ref Vector3 v, ref Vector3 w)
        {
            bool grounded = false;
            for (int iter = 0; iter < 4; iter++)
            {
                bool pushed = false;
                foreach (Collider part in parts)
                    foreach (Collider other in solid)
                    {
                        Shape sa, sb; Vector3 n, p; float depth;
                        if (!part || !other) continue;
                        if (IsUnder(other.transform, t) || !part.GetShape(out sa) || !other.GetShape(out sb)) continue;
                        if (!Shape.Penetrate(sa, sb, 0f, out n, out depth, out p) || depth <= 0f) continue;
                        t.position += n * depth;
                        pushed = true;
                        if (n.y > 0.5f) grounded = true;
                        float vn = Vector3.Dot(v, n);
                        if (vn >= 0f) continue;
                        v -= n * vn;
                        if (part is WheelCollider) continue;
                        // Sliding friction: takes off tangential speed in proportion to the stopped normal speed.
                        Vector3 tangent = v - n * Vector3.Dot(v, n);
                        float ts = tangent.magnitude, cut = Friction * -vn;
                        v -= ts <= cut ? tangent : tangent * (cut / ts);
                        w *= ts <= cut ? 0.5f : 0.9f;
                    }
                if (!pushed) break;
            }
            return grounded;
        }

        static Vector3 Freeze(Vector3 v, RigidbodyConstraints k, RigidbodyConstraints fx, RigidbodyConstraints fy, RigidbodyConstraints fz)
        {
            if ((k & fx) != 0) v.x = 0f;
            if ((k & fy) != 0) v.y = 0f;
            if ((k & fz) != 0) v.z = 0f;
            return v;
        }

        /// <summary>Something solid lies right under one of the body's colliders.</summary>
        static bool Supported(Rigidbody rb, List<Collider> parts, List<Collider> solid)
        {
            foreach (Collider part in parts)
                foreach (Collider other in solid)
                {
                    Shape sa, sb; Vector3 n, p; float depth;
                    if (!part || !other || IsUnder(other.transform, rb.transform) || !part.GetShape(out sa) || !other.GetShape(out sb)) continue;
                    if (Shape.Penetrate(sa.Moved(Vector3.down * 0.02f), sb, 0f, out n, out depth, out p) && n.y > 0.3f) return true;
                }
            return false;
        }
    }

    // ---------------------------------------------------------------- shapes (world space)

    /// <summary>A capsule (segment a-b with radius r; a sphere when a == b) or an oriented box.</summary>
    internal struct Shape
    {
        public bool box;
        public Vector3 a, b; public float r;
        public Vector3 c, h; public Quaternion q;

        public static Shape Sphere(Vector3 center, float radius) { return new Shape { a = center, b = center, r = radius }; }
        public static Shape Capsule(Vector3 center, Vector3 axis, float height, float radius)
        {
            float half = Math.Max(0f, height * 0.5f - radius);
            return new Shape { a = center - axis * half, b = center + axis * half, r = radius };
        }
        public static Shape Box(Vector3 center, Vector3 halfExtents, Quaternion rotation) { return new Shape { box = true, c = center, h = halfExtents, q = rotation }; }
        public Shape Moved(Vector3 d) { Shape s = this; s.a += d; s.b += d; s.c += d; return s; }

        static float Clamp01(float x) { return x < 0f ? 0f : x > 1f ? 1f : x; }
        static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
        static Vector3 Axis(int i) { return i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward; }

        static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len2 = Vector3.Dot(ab, ab);
            return len2 < 1e-12f ? a : a + ab * Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        static void ClosestSegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r), s, t;
            const float eps = 1e-12f;
            if (a <= eps && e <= eps) { s = t = 0f; }
            else if (a <= eps) { s = 0f; t = Clamp01(f / e); }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e <= eps) { t = 0f; s = Clamp01(-c / a); }
                else
                {
                    float bb = Vector3.Dot(d1, d2), denom = a * e - bb * bb;
                    s = denom > eps ? Clamp01((bb * f - c * e) / denom) : 0f;
                    t = (bb * s + f) / e;
                    if (t < 0f) { t = 0f; s = Clamp01(-c / a); }
                    else if (t > 1f) { t = 1f; s = Clamp01((bb - c) / a); }
                }
            }
            c1 = p1 + d1 * s; c2 = p2 + d2 * t;
        }

        static Vector3 ClampToBox(Vector3 p, Vector3 h)
        {
            return new Vector3(Math.Max(-h.x, Math.Min(h.x, p.x)), Math.Max(-h.y, Math.Min(h.y, p.y)), Math.Max(-h.z, Math.Min(h.z, p.z)));
        }

        Vector3 AabbExtents()
        {
            Vector3 x = q * Vector3.right, y = q * Vector3.up, z = q * Vector3.forward;
            return Collider.Abs(x) * h.x + Collider.Abs(y) * h.y + Collider.Abs(z) * h.z;
        }

        /// <summary>
        /// Whether A and B overlap or lie within margin of each other; n is the unit direction that
        /// pushes A out of B, depth how far (negative when only within the margin), p a contact point.
        /// </summary>
        public static bool Penetrate(Shape A, Shape B, float margin, out Vector3 n, out float depth, out Vector3 p)
        {
            if (!A.box && !B.box)
            {
                Vector3 c1, c2;
                ClosestSegmentSegment(A.a, A.b, B.a, B.b, out c1, out c2);
                Vector3 d = c1 - c2;
                float dist = d.magnitude;
                depth = A.r + B.r - dist;
                n = dist > 1e-6f ? d / dist : Vector3.up;
                p = c2 + n * B.r;
                return depth >= -margin;
            }
            if (!A.box) return CapsuleBox(A, B, margin, out n, out depth, out p);
            if (!B.box)
            {
                bool hit = CapsuleBox(B, A, margin, out n, out depth, out p);
                n = -n;
                return hit;
            }
            // Box against box: their world-aligned bounds.
            Vector3 ea = A.AabbExtents(), eb = B.AabbExtents(), dc = A.c - B.c;
            depth = float.MaxValue; n = Vector3.up;
            for (int i = 0; i < 3; i++)
            {
                float o = Get(ea, i) + Get(eb, i) - Math.Abs(Get(dc, i));
                if (o < depth) { depth = o; n = Axis(i) * (Get(dc, i) < 0f ? -1f : 1f); }
            }
            p = (A.c + B.c) * 0.5f;
            return depth >= -margin;
        }

        static bool CapsuleBox(Shape A, Shape B, float margin, out Vector3 n, out float depth, out Vector3 p)
        {
            Quaternion inv = Quaternion.Inverse(B.q);
            Vector3 la = inv * (A.a - B.c), lb = inv * (A.b - B.c);
            Vector3 s = ClosestOnSegment(la, lb, Vector3.zero), onBox = ClampToBox(s, B.h);
            for (int i = 0; i < 8; i++) { s = ClosestOnSegment(la, lb, onBox); onBox = ClampToBox(s, B.h); }
            Vector3 d = s - onBox, nl;
            float dist = d.magnitude;
            if (dist > 1e-6f) { nl = d / dist; depth = A.r - dist; }
            else
            {
                // The segment reaches inside: out through the nearest face.
                int best = 0; float least = float.MaxValue;
                for (int i = 0; i < 3; i++) { float room = Get(B.h, i) - Math.Abs(Get(s, i)); if (room < least) { least = room; best = i; } }
                float sign = Get(s, best) < 0f ? -1f : 1f;
                nl = Axis(best) * sign;
                depth = least + A.r;
                onBox = s + nl * least;
            }
            n = B.q * nl;
            p = B.c + B.q * onBox;
            return depth >= -margin;
        }

        /// <summary>Entry distance t along unit dir; false when missed or when the origin is inside.</summary>
        public bool Raycast(Vector3 o, Vector3 dir, out float t, out Vector3 n)
        {
            t = 0f; n = Vector3.zero;
            if (box)
            {
                Quaternion inv = Quaternion.Inverse(q);
                Vector3 lo = inv * (o - c), ld = inv * dir;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                int axis = -1; float sign = 1f;
                for (int i = 0; i < 3; i++)
                {
                    float oi = Get(lo, i), di = Get(ld, i), hi = Get(h, i);
                    if (Math.Abs(di) < 1e-9f) { if (Math.Abs(oi) > hi) return false; continue; }
                    float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                    float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                    if (near > tmin) { tmin = near; axis = i; sign = di > 0f ? -1f : 1f; }
                    if (far < tmax) tmax = far;
                }
                if (axis < 0 || tmin < 0f || tmax < tmin) return false;
                t = tmin; n = q * (Axis(axis) * sign);
                return true;
            }
            if ((o - ClosestOnSegment(a, b, o)).sqrMagnitude < r * r) return false;
            bool found = false;
            float best = float.PositiveInfinity;
            Vector3 ab = b - a;
            float len = ab.magnitude;
            if (len > 1e-6f)
            {
                // The side of the cylinder between the end spheres.
                Vector3 ax = ab / len, oa = o - a;
                Vector3 op = oa - ax * Vector3.Dot(oa, ax), dp = dir - ax * Vector3.Dot(dir, ax);
                float qa = Vector3.Dot(dp, dp), qb = 2f * Vector3.Dot(op, dp), qc = Vector3.Dot(op, op) - r * r;
                float disc = qb * qb - 4f * qa * qc;
                if (qa > 1e-12f && disc >= 0f)
                {
                    float tc = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
                    float along = Vector3.Dot(o + dir * tc - a, ax);
                    if (tc >= 0f && along >= 0f && along <= len) { best = tc; found = true; }
                }
            }
            foreach (Vector3 center in new[] { a, b })
            {
                Vector3 oc = o - center;
                float hb = Vector3.Dot(oc, dir), hc = Vector3.Dot(oc, oc) - r * r, disc = hb * hb - hc;
                if (disc < 0f) continue;
                float ts = -hb - (float)Math.Sqrt(disc);
                if (ts >= 0f && ts < best) { best = ts; found = true; }
            }
            if (!found) return false;
            t = best;
            Vector3 hitPoint = o + dir * t;
            n = (hitPoint - ClosestOnSegment(a, b, hitPoint)).normalized;
            return true;
        }
    }
}
