// Stand-in for the Unity engine (UnityEngine, 2D physics): plain 2D rigidbodies, a world-pinned hinge, circle/box/polygon/edge
// colliders, contacts with push-out and bounce, trigger/collision messages and the point, box, circle and ray queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    using Contact = ContactPairs<Collider2D, Vector2>.Contact;

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
        public float friction = 0.4f;

        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    public class Rigidbody2D : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public float gravityScale = 1f;
        public bool isKinematic;
        /// <summary>
        /// Stored only: the transform is never smoothed between fixed steps, unlike Unity, where
        /// Interpolate and Extrapolate move the drawn pose between physics steps.
        /// </summary>
        public RigidbodyInterpolation2D interpolation;
        Vector2 m_Velocity, m_Force, m_Impulse, m_CenterOfMass;
        float m_AngularVelocity, m_Torque, m_AngularImpulse;

        public Rigidbody2D() => Physics2D.Hook();

        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        /// <summary>Degrees per second around z.</summary>
        public float angularVelocity { get => m_AngularVelocity; set => m_AngularVelocity = value; }
        /// <summary>Local point the body turns around for torque from AddForceAtPosition.</summary>
        public Vector2 centerOfMass { get => m_CenterOfMass; set => m_CenterOfMass = value; }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode2D.Impulse) m_Impulse += force;
            else m_Force += force;
        }

        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            AddForce(force, mode);
            Vector2 r = position - (Vector2)transform.TransformPoint(m_CenterOfMass);
            AddTorque(r.x * force.y - r.y * force.x, mode);
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode2D.Impulse) m_AngularImpulse += torque;
            else m_Torque += torque;
        }

        internal bool Dynamic => !isKinematic;
        internal float InverseMass => isKinematic ? 0f : 1f / (mass > 0f ? mass : 1f);

        /// <summary>Plain inertia: a disc as wide as the attached colliders, moved to the centre of mass.</summary>
        float Inertia() => Inertia(m_CenterOfMass.sqrMagnitude);

        /// <summary>The disc's inertia about an axis at the given squared distance from the centre of mass.</summary>
        float Inertia(float offsetSq)
        {
            // Unity derives inertia from each collider's real shape, while this disc, sized by the
            // largest half-diagonal of the bounds, turns bodies at other rates: a 2 by 2 box of
            // mass 1 gets 0.5 × 1 × 2 = 1 here, against 1 × (4 + 4) / 12 ≈ 0.67 in Unity.
            float r = 0f;
            foreach (Collider2D c in GetComponentsInChildren<Collider2D>())
            {
                Physics2D.Shape s = c.Shape();
                if (s.valid && c.attachedRigidbody == this) r = Mathf.Max(r, ((s.max - s.min) * 0.5f).magnitude);
            }
            if (r <= 0f) r = 0.5f;
            return (mass > 0f ? mass : 1f) * (0.5f * r * r + offsetSq);
        }

        internal void Integrate(float dt)
        {
            Vector2 force = m_Force, impulse = m_Impulse;
            float torque = m_Torque, angular = m_AngularImpulse;
            m_Force = m_Impulse = Vector2.zero;
            m_Torque = m_AngularImpulse = 0f;
            HingeJoint2D hinge = isKinematic ? null : GetComponent<HingeJoint2D>();
            if (hinge != null && hinge.enabled)
            {
                Swing(hinge, dt, force, impulse, torque, angular);
                return;
            }
            if (!isKinematic)
            {
                m_Velocity += (force * dt + impulse) * InverseMass + Physics2D.gravity * (gravityScale * dt);
                m_Velocity *= 1f / (1f + drag * dt);
                if (torque != 0f || angular != 0f) m_AngularVelocity += (torque * dt + angular) / Inertia() * Mathf.Rad2Deg;
                m_AngularVelocity *= 1f / (1f + angularDrag * dt);
            }
            if (m_Velocity.sqrMagnitude > 0f) transform.position += (Vector3)(m_Velocity * dt);
            if (m_AngularVelocity != 0f) transform.rotation = Quaternion.AngleAxis(m_AngularVelocity * dt, Vector3.forward) * transform.rotation;
        }

        /// <summary>Pinned by a hinge: forces, impulses and gravity at the centre of mass only turn the body around the pin.</summary>
        void Swing(HingeJoint2D hinge, float dt, Vector2 force, Vector2 impulse, float torque, float angular)
        {
            Vector2 pin = hinge.Pin();
            Vector2 r = (Vector2)transform.TransformPoint(m_CenterOfMass) - pin;
            force += Physics2D.gravity * (gravityScale * (mass > 0f ? mass : 1f));
            torque += r.x * force.y - r.y * force.x;
            angular += r.x * impulse.y - r.y * impulse.x;
            m_AngularVelocity += (torque * dt + angular) / Inertia(r.sqrMagnitude) * Mathf.Rad2Deg;
            m_AngularVelocity *= 1f / (1f + angularDrag * dt);
            m_Velocity = new Vector2(-r.y, r.x) * (m_AngularVelocity * Mathf.Deg2Rad);
            Quaternion turn = Quaternion.AngleAxis(m_AngularVelocity * dt, Vector3.forward);
            transform.position = (Vector3)pin + turn * (transform.position - (Vector3)pin);
            transform.rotation = turn * transform.rotation;
        }
    }

    /// <summary>Pins a body's anchor to a fixed point of the world (a connected body is kept as a reference only).</summary>
    public class HingeJoint2D : Behaviour
    {
        /// <summary>
        /// There are no limits, no motor and no break force here, unlike Unity's HingeJoint2D.
        /// </summary>
        public Rigidbody2D connectedBody;
        public Vector2 anchor;
        public Vector2 connectedAnchor;
        public bool autoConfigureConnectedAnchor = true;
        bool m_Configured;

        /// <summary>The world pin: the anchor's place at the first step when auto-configured, else connectedAnchor.</summary>
        internal Vector2 Pin()
        {
            if (autoConfigureConnectedAnchor && !m_Configured) connectedAnchor = transform.TransformPoint(anchor);
            m_Configured = true;
            return connectedAnchor;
        }
    }

    /// <summary>Kept as a reference only; no spring is simulated in 2D.</summary>
    public class SpringJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;

        public Collider2D() => Physics2D.Hook();

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent(typeof(Rigidbody2D)) is Rigidbody2D body) return body;
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Physics2D.Shape s = Shape();
                float z = transform.position.z;
                if (!s.valid) return new Bounds(new Vector3(transform.position.x, transform.position.y, z), Vector3.zero);
                Vector2 c = (s.min + s.max) * 0.5f, size = s.max - s.min;
                return new Bounds(new Vector3(c.x, c.y, z), new Vector3(size.x, size.y, 0f));
            }
        }

        /// <summary>Fills results with the live colliders touching this one (not those on the same body); the filter lets all through.</summary>
        public int OverlapCollider(ContactFilter2D contactFilter, List<Collider2D> results)
        {
            results.Clear();
            if (!Live) return 0;
            Physics2D.Shape me = Shape();
            Rigidbody2D body = attachedRigidbody;
            foreach (Collider2D c in Physics2D.Colliders(-1))
            {
                if (c == this || body != null && c.attachedRigidbody == body) continue;
                if (Physics2D.Touch(me, c.Shape(), 0f, out _, out _, out _)) results.Add(c);
            }
            return results.Count;
        }

        internal bool Live => isActiveAndEnabled;
        internal virtual Physics2D.Shape Shape() => default;

        internal Vector2 World(Vector2 local) => transform.TransformPoint(new Vector3(local.x + offset.x, local.y + offset.y, 0f));

        internal Physics2D.Shape LocalPoly(Vector2[] pts, bool closed)
            => pts == null || pts.Length < (closed ? 3 : 2) ? default : Physics2D.Shape.Poly(pts.Select(World).ToArray(), closed);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Physics2D.Shape Shape()
        {
            Vector3 s = transform.lossyScale;
            return Physics2D.Shape.Circle(World(Vector2.zero), radius * Mathf.Max(MathF.Abs(s.x), MathF.Abs(s.y)));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Physics2D.Shape Shape()
        {
            float x = size.x * 0.5f, y = size.y * 0.5f;
            return LocalPoly(new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) }, true);
        }
    }

    /// <summary>Without points of its own it takes the rectangle of the SpriteRenderer's sprite on the same object.</summary>
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        internal override Physics2D.Shape Shape()
        {
            if (points == null || points.Length < 3)
            {
                SpriteRenderer sr = GetComponent<SpriteRenderer>();
                if (sr == null || sr.sprite == null) return default;
                Bounds b = sr.sprite.bounds;
                points = new[] { new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.min.y), new Vector2(b.max.x, b.max.y), new Vector2(b.min.x, b.max.y) };
            }
            return LocalPoly(points, true);
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        internal override Physics2D.Shape Shape() => LocalPoly(points, false);
    }

    public struct ContactFilter2D
    {
        /// <summary>A filter that lets every collider through (layers and triggers alike).</summary>
        public ContactFilter2D NoFilter() => new ContactFilter2D();
    }

    /// <summary>
    /// Unity's RaycastHit2D also gives a normal, a fraction, a rigidbody and a transform; this stub
    /// has none of them.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct ContactPoint2D
    {
        internal ContactPoint2D(Vector2 point, Vector2 normal) { this.point = point; this.normal = normal; }
        public Vector2 point { get; }
        /// <summary>Points away from the other collider, toward the receiver.</summary>
        public Vector2 normal { get; }
    }

    /// <summary>What the receiver of OnCollision*2D hit: the other collider and its body.</summary>
    public class Collision2D
    {
        internal Collision2D(Collider2D other, Vector2 relativeVelocity, ContactPoint2D[] contacts)
        {
            collider = other;
            rigidbody = other.attachedRigidbody;
            this.relativeVelocity = relativeVelocity;
            this.contacts = contacts;
        }

        public Collider2D collider { get; }
        public Rigidbody2D rigidbody { get; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Vector2 relativeVelocity { get; }
        public ContactPoint2D[] contacts { get; }
    }

    public static class Physics2D
    {
        internal const int DefaultRaycastLayers = ~4;
        const float ContactOffset = 0.01f, BounceThreshold = 1f, DefaultFriction = 0.4f;

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        /// <summary>Exit also when a collider of a gone pair was disabled (as Unity 2D).</summary>
        static readonly ContactPairs<Collider2D, Vector2> s_Pairs = new ContactPairs<Collider2D, Vector2>("2D", c => c.attachedRigidbody, c => true,
            (c, toA) => new Collision2D(toA ? c.b : c.a, toA ? c.velB - c.velA : c.velA - c.velB, new[] { new ContactPoint2D(c.point, toA ? c.normal : -c.normal) }));

        static Physics2D()
        {
            Physics.Hook();
            Host.FixedStep += Step;
            Host.Resetting += () => gravity = new Vector2(0f, -9.81f);
        }

        /// <summary>Touching this runs the static constructor, which hooks the step into the player loop.</summary>
        internal static void Hook() { }

        /// <summary>A circle, or a closed polygon / open chain of world points; polygons meet each other as their bounds.</summary>
        internal struct Shape
        {
            public bool valid, circle, closed;
            public Vector2 center;
            public float radius;
            public Vector2[] pts;
            public Vector2 min, max;

            public static Shape Circle(Vector2 c, float r)
                => new Shape { valid = true, circle = true, center = c, radius = r, min = c - new Vector2(r, r), max = c + new Vector2(r, r) };

            public static Shape Poly(Vector2[] pts, bool closed)
            {
                var s = new Shape { valid = true, closed = closed, pts = pts, min = pts[0], max = pts[0] };
                foreach (Vector2 p in pts) { s.min = Vector2.Min(s.min, p); s.max = Vector2.Max(s.max, p); }
                s.center = (s.min + s.max) * 0.5f;
                return s;
            }

            public Shape Shifted(Vector2 d)
            {
                Shape s = this;
                s.center += d; s.min += d; s.max += d;
                if (pts != null) s.pts = pts.Select(p => p + d).ToArray();
                return s;
            }

            int Segments => closed ? pts.Length : pts.Length - 1;
            Vector2 A(int i) => pts[i];
            Vector2 B(int i) => pts[(i + 1) % pts.Length];

            public bool Contains(Vector2 p)
            {
                if (!valid) return false;
                if (circle) return (p - center).sqrMagnitude <= radius * radius;
                if (!closed || p.x < min.x || p.y < min.y || p.x > max.x || p.y > max.y) return false;
                bool inside = false;
                for (int i = 0, j = pts.Length - 1; i < pts.Length; j = i++)
                    if ((pts[i].y > p.y) != (pts[j].y > p.y) && p.x < (pts[j].x - pts[i].x) * (p.y - pts[i].y) / (pts[j].y - pts[i].y) + pts[i].x)
                        inside = !inside;
                return inside;
            }

            public Vector2 Closest(Vector2 p)
            {
                Vector2 best = pts[0];
                float bestSq = float.PositiveInfinity;
                for (int i = 0; i < Segments; i++)
                {
                    Vector2 a = A(i), e = B(i) - a;
                    float t = e.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, e) / e.sqrMagnitude) : 0f;
                    Vector2 q = a + e * t;
                    if ((q - p).sqrMagnitude < bestSq) { bestSq = (q - p).sqrMagnitude; best = q; }
                }
                return best;
            }

            /// <summary>Distance along a unit direction to the shape; 0 when the origin is inside.</summary>
            public bool Cast(Vector2 o, Vector2 d, float maxDistance, out float dist)
            {
                dist = 0f;
                if (!valid) return false;
                if (Contains(o)) return true;
                float best = float.PositiveInfinity;
                if (circle)
                {
                    Vector2 oc = o - center;
                    float b = Vector2.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - radius * radius);
                    if (disc >= 0f && -b - MathF.Sqrt(disc) >= 0f) best = -b - MathF.Sqrt(disc);
                }
                else
                    for (int i = 0; i < Segments; i++)
                    {
                        Vector2 a = A(i), e = B(i) - a;
                        float den = d.x * e.y - d.y * e.x;
                        if (MathF.Abs(den) < 1e-9f) continue;
                        Vector2 ao = a - o;
                        float t = (ao.x * e.y - ao.y * e.x) / den, s = (ao.x * d.y - ao.y * d.x) / den;
                        if (t >= 0f && s >= 0f && s <= 1f && t < best) best = t;
                    }
                dist = best;
                return best <= maxDistance;
            }
        }

        /// <summary>Live colliders in the mask, lowest z first (as Unity orders point and area results).</summary>
        internal static IEnumerable<Collider2D> Colliders(int layerMask)
            => Object.FindObjectsOfType<Collider2D>().Where(c => c.Live && ((1 << c.gameObject.layer) & layerMask) != 0).OrderBy(c => c.transform.position.z);

        /// <summary>Contact of a with b: normal points from b toward a; depth &gt; 0 means overlap.</summary>
        internal static bool Touch(Shape a, Shape b, float offset, out Vector2 normal, out float depth, out Vector2 point)
        {
            normal = Vector2.up; depth = 0f; point = a.center;
            if (!a.valid || !b.valid) return false;
            if (a.circle && b.circle)
            {
                Vector2 d = a.center - b.center;
                float dist = d.magnitude;
                if (dist > 1e-6f) normal = d / dist;
                depth = a.radius + b.radius - dist;
                point = b.center + normal * b.radius;
                return depth >= -offset;
            }
            if (a.circle || b.circle)
            {
                bool flip = b.circle;
                Shape c = flip ? b : a, poly = flip ? a : b;
                if (c.center.x + c.radius < poly.min.x - offset || c.center.x - c.radius > poly.max.x + offset ||
                    c.center.y + c.radius < poly.min.y - offset || c.center.y - c.radius > poly.max.y + offset) return false;
                Vector2 q = poly.Closest(c.center), d = c.center - q;
                float dist = d.magnitude;
                bool inside = poly.Contains(c.center);
                if (dist > 1e-6f) normal = inside ? -d / dist : d / dist;
                else if ((c.center - poly.center).sqrMagnitude > 1e-12f) normal = (c.center - poly.center).normalized;
                depth = inside ? c.radius + dist : c.radius - dist;
                point = q;
                if (flip) normal = -normal;
                return depth >= -offset;
            }
            // Unity tests the real outlines, so here a rotated box or a slanted edge collides as
            // its upright bounding rectangle and is pushed out only along x or y.
            float ox = Mathf.Min(a.max.x, b.max.x) - Mathf.Max(a.min.x, b.min.x);
            float oy = Mathf.Min(a.max.y, b.max.y) - Mathf.Max(a.min.y, b.min.y);
            if (ox < -offset || oy < -offset) return false;
            if (ox < oy) { depth = ox; normal = new Vector2(a.center.x >= b.center.x ? 1f : -1f, 0f); }
            else { depth = oy; normal = new Vector2(0f, a.center.y >= b.center.y ? 1f : -1f); }
            point = (Vector2.Max(a.min, b.min) + Vector2.Min(a.max, b.max)) * 0.5f;
            return true;
        }

        // ---- the step ----
        static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>()) body.Integrate(dt);

            // Colliders on a body first: pairs of two colliders without a body are never looked at.
            var live = Object.FindObjectsOfType<Collider2D>().Where(c => c.Live)
                .Select(c => (col: c, body: c.attachedRigidbody)).OrderBy(p => p.body == null).ToArray();
            Collider2D[] cols = live.Select(p => p.col).ToArray();
            Rigidbody2D[] bodies = live.Select(p => p.body).ToArray();
            int withBody = bodies.Count(b => b != null);
            var shapes = withBody == 0 ? new Shape[0] : cols.Select(c => c.Shape()).ToArray();

            for (int i = 0; i < withBody; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null || ra != null && ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynA = ra != null && ra.Dynamic, dynB = rb != null && rb.Dynamic;
                    if (!trigger && !dynA && !dynB) continue;
                    if (s_Pairs.Ignored(a, b)) continue;
                    if (!Touch(shapes[i], shapes[j], ContactOffset, out Vector2 n, out float depth, out Vector2 point)) continue;
                    Contact c = s_Pairs.Add(a, b, trigger, n, point, ra != null ? ra.velocity : Vector2.zero, rb != null ? rb.velocity : Vector2.zero);
                    if (!trigger) Resolve(c, ra, rb, dynA, dynB, depth, cols, bodies, shapes);
                }
            s_Pairs.Dispatch();
        }

        static void Resolve(Contact c, Rigidbody2D ra, Rigidbody2D rb, bool dynA, bool dynB, float depth, Collider2D[] cols, Rigidbody2D[] bodies, Shape[] shapes)
        {
            float ia = dynA ? ra.InverseMass : 0f, ib = dynB ? rb.InverseMass : 0f, sum = ia + ib;
            if (sum <= 0f) return;
            Vector2 n = c.normal;
            if (depth > 0f)
            {
                if (dynA) Move(ra, n * (depth * ia / sum), cols, bodies, shapes);
                if (dynB) Move(rb, -n * (depth * ib / sum), cols, bodies, shapes);
            }
            Vector2 va = ra != null ? ra.velocity : Vector2.zero, vb = rb != null ? rb.velocity : Vector2.zero;
            float vn = Vector2.Dot(va - vb, n);
            if (vn >= 0f) return;
            PhysicsMaterial2D ma = c.a.sharedMaterial, mb = c.b.sharedMaterial;
            float e = -vn < BounceThreshold ? 0f : Mathf.Max(ma != null ? ma.bounciness : 0f, mb != null ? mb.bounciness : 0f);
            float mu = MathF.Sqrt((ma != null ? ma.friction : DefaultFriction) * (mb != null ? mb.friction : DefaultFriction));
            float j = -(1f + e) * vn / sum;
            va += n * (j * ia);
            vb -= n * (j * ib);
            Vector2 rel = va - vb, vt = rel - n * Vector2.Dot(rel, n);
            float vtm = vt.magnitude;
            if (vtm > 1e-6f)
            {
                float jt = Mathf.Min(vtm / sum, mu * j);
                va -= vt / vtm * (jt * ia);
                vb += vt / vtm * (jt * ib);
            }
            if (dynA) ra.velocity = va;
            if (dynB) rb.velocity = vb;
        }

        static void Move(Rigidbody2D body, Vector2 delta, Collider2D[] cols, Rigidbody2D[] bodies, Shape[] shapes)
        {
            body.transform.position += (Vector3)delta;
            for (int k = 0; k < cols.Length; k++)
                if (bodies[k] == body) shapes[k] = shapes[k].Shifted(delta);
        }

        // ---- queries (answered from the current transforms) ----
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null) return;
            s_Pairs.Ignore(collider1, collider2, ignore);
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) => OverlapPointAll(point, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
            => Colliders(layerMask).Where(c => c.Shape().Contains(point)).ToArray();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
            => Overlap(Shape.Circle(point, radius), layerMask).FirstOrDefault();

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
            => OverlapBoxAll(point, size, angle, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
            float x = size.x * 0.5f, y = size.y * 0.5f;
            Vector2[] corners = new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) }
                .Select(p => point + (Vector2)(q * (Vector3)p)).ToArray();
            return Overlap(Shape.Poly(corners, true), layerMask).ToArray();
        }

        static IEnumerable<Collider2D> Overlap(Shape probe, int layerMask)
            => Colliders(layerMask).Where(c => Touch(probe, c.Shape(), 0f, out _, out _, out _));

        /// <summary>Nearest collider along the ray; a zero direction tests the origin point (distance 0).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hit = new RaycastHit2D();
            if (direction.sqrMagnitude < 1e-12f)
            {
                Collider2D c = OverlapPoint(origin, layerMask);
                if (c != null) hit = new RaycastHit2D { collider = c, point = origin, distance = 0f };
                return hit;
            }
            Vector2 d = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (Collider2D c in Colliders(layerMask))
                if (c.Shape().Cast(origin, d, distance, out float t) && t < best)
                {
                    best = t;
                    hit = new RaycastHit2D { collider = c, point = origin + d * t, distance = t };
                }
            return hit;
        }

        /// <summary>The 2D collider a 3D ray meets first, each tested on the plane z = its own z.</summary>
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hit = new RaycastHit2D();
            if (MathF.Abs(ray.direction.z) < 1e-9f) return hit;
            float best = float.PositiveInfinity;
            foreach (Collider2D c in Colliders(layerMask))
            {
                float t = (c.transform.position.z - ray.origin.z) / ray.direction.z;
                if (t < 0f || t > distance || t >= best) continue;
                Vector3 p = ray.GetPoint(t);
                if (!c.Shape().Contains(p)) continue;
                best = t;
                hit = new RaycastHit2D { collider = c, point = p, distance = t };
            }
            return hit;
        }
    }
}
