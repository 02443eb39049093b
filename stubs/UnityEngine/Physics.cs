// Stand-in for the Unity engine (UnityEngine, 3D physics): plain rigidbodies, colliders as spheres and boxes, contacts
// with push-out and bounce, trigger/collision messages, ray and overlap queries, and OnMouseDown picking.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    using Contact = ContactPairs<Collider, Vector3>.Contact;

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
    }

    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public class PhysicMaterial : Object
    {
        public float bounciness;
        public float dynamicFriction = 0.6f;
        public float staticFriction = 0.6f;

        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;
        public RigidbodyConstraints constraints;
        /// <summary>
        /// This is stored only: the transform moves in plain fixed steps. In Unity, Interpolate and
        /// Extrapolate smooth the rendered transform between steps.
        /// </summary>
        public RigidbodyInterpolation interpolation;
        Vector3 m_Velocity, m_AngularVelocity, m_Force, m_Impulse;

        public Rigidbody() => Physics.Hook();

        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        public Vector3 angularVelocity { get => m_AngularVelocity; set => m_AngularVelocity = value; }
        public Vector3 position { get => transform.position; set => transform.position = value; }

        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
        }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        /// <summary>Forces and impulses are gathered and applied at the next physics step (kinematic bodies ignore them).</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: m_Force += force; break;
                case ForceMode.Acceleration: m_Force += force * mass; break;
                case ForceMode.Impulse: m_Impulse += force; break;
                case ForceMode.VelocityChange: m_Impulse += force * mass; break;
            }
        }

        /// <summary>A force away from the explosion, fading linearly to zero at the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 d = position - explosionPosition;
            float dist = d.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            AddForce((dist > 1e-5f ? d / dist : Vector3.up) * (explosionForce * falloff), ForceMode.Force);
        }

        internal bool Dynamic => !isKinematic;
        internal float InverseMass => isKinematic ? 0f : 1f / (mass > 0f ? mass : 1f);

        internal Vector3 ConstrainMove(Vector3 v)
        {
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            return v;
        }

        internal void Integrate(float dt)
        {
            Vector3 force = m_Force, impulse = m_Impulse;
            m_Force = m_Impulse = Vector3.zero;
            if (isKinematic) return;
            Vector3 v = m_Velocity + (force * dt + impulse) * InverseMass;
            if (useGravity) v += Physics.gravity * dt;
            m_Velocity = ConstrainMove(v * (1f / (1f + drag * dt)));
            Vector3 w = m_AngularVelocity * (1f / (1f + angularDrag * dt));
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            // Angular velocity has no upper limit here, while Unity clamps it to the body's
            // maxAngularVelocity.
            m_AngularVelocity = w;
            if (m_Velocity.sqrMagnitude > 0f) transform.position += m_Velocity * dt;
            float angle = w.magnitude;
            if (angle > 1e-6f) transform.rotation = Quaternion.AngleAxis(angle * dt * Mathf.Rad2Deg, w / angle) * transform.rotation;
        }
    }

    /// <summary>A spring pulling the connected body toward this object's position.</summary>
    public class SpringJoint : Component
    {
        public Rigidbody connectedBody;
        public float spring = 10f;
        public float damper = 0.2f;

        internal void Apply()
        {
            // With no connected body nothing is applied, whereas Unity's spring then ties the
            // object to a fixed point in the world. The spring pulls the two transform positions
            // together with a rest length of zero. Unity's joint instead works between anchor
            // points and within a minimum and maximum distance.
            if (connectedBody == null) return;
            Vector3 f = (transform.position - connectedBody.position) * spring - connectedBody.velocity * damper;
            connectedBody.AddForce(f);
            GetComponent<Rigidbody>()?.AddForce(-f);
        }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;
        public PhysicMaterial sharedMaterial;

        public Collider() => Physics.Hook();

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public PhysicMaterial material { get => sharedMaterial; set => sharedMaterial = value; }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent(typeof(Rigidbody)) is Rigidbody body) return body;
                return null;
            }
        }
        public Bounds bounds => Shape().box;

        internal bool Live => !m_Destroyed && m_Enabled && gameObject != null && gameObject.activeInHierarchy;

        internal virtual Physics.Shape Shape() => default;

        /// <summary>Ray against the shape; a ray starting inside the shape does not hit it (as Unity).</summary>
        internal virtual bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Physics.Shape s = Shape();
            if (!s.valid) return false;
            float t;
            Vector3 normal;
            if (s.sphere)
            {
                Vector3 oc = ray.origin - s.center;
                float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - s.radius * s.radius;
                float disc = b * b - c;
                if (c <= 0f || disc < 0f) return false;
                t = -b - MathF.Sqrt(disc);
                if (t < 0f) return false;
                normal = (ray.GetPoint(t) - s.center).normalized;
            }
            else
            {
                if (!s.box.IntersectRay(ray, out t) || t < 0f) return false;
                Vector3 local = ray.GetPoint(t) - s.box.center, e = s.box.extents;
                int axis = 0;
                float best = -1f;
                for (int i = 0; i < 3; i++)
                {
                    float r = e[i] > 1e-6f ? MathF.Abs(local[i]) / e[i] : 0f;
                    if (r > best) { best = r; axis = i; }
                }
                normal = Vector3.zero;
                normal[axis] = local[axis] >= 0f ? 1f : -1f;
            }
            if (t > maxDistance) return false;
            hit = new RaycastHit { collider = this, point = ray.GetPoint(t), normal = normal, distance = t };
            return true;
        }

        /// <summary>World box of a local box (center, half extents), rotation and scale included.</summary>
        internal Bounds WorldBox(Vector3 center, Vector3 half)
        {
            Transform t = transform;
            var b = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z)));
            return b;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Physics.Shape Shape()
        {
            Vector3 s = transform.lossyScale;
            float k = Mathf.Max(MathF.Abs(s.x), Mathf.Max(MathF.Abs(s.y), MathF.Abs(s.z)));
            return Physics.Shape.Sphere(transform.TransformPoint(center), radius * k);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box is the world-axis-aligned box that encloses the rotated collider. For contacts,
        /// rays and overlap queries, a rotated box is therefore larger than in Unity, where the box
        /// keeps its orientation.
        /// </summary>
        internal override Physics.Shape Shape() => Physics.Shape.Box(WorldBox(center, size * 0.5f));
    }

    /// <summary>Uses the mesh of the MeshFilter on the same object: its bounds for contacts, its triangles for rays.</summary>
    public class MeshCollider : Collider
    {
        /// <summary>
        /// This is stored only: convex or not, contacts use the mesh's bounds box and rays use its
        /// triangles. Unity collides with the triangles, or with their convex hull when convex is
        /// set.
        /// </summary>
        public bool convex;

        Mesh FilterMesh() => GetComponent<MeshFilter>()?.sharedMesh;

        internal override Physics.Shape Shape()
        {
            Mesh mesh = FilterMesh();
            if (mesh == null || mesh.vertices.Length == 0) return default;
            Bounds lb = mesh.bounds;
            return Physics.Shape.Box(WorldBox(lb.center, lb.extents));
        }

        /// <summary>Ray against the triangles (both faces) in local space; textureCoord interpolates the mesh uv.</summary>
        internal override bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Mesh mesh = FilterMesh();
            if (mesh == null) return false;
            Vector3[] v = mesh.vertices;
            int[] tris = mesh.triangles;
            Vector2[] uv = mesh.uv;
            Transform tr = transform;
            Vector3 o = tr.InverseTransformPoint(ray.origin), d = tr.InverseTransformPoint(ray.origin + ray.direction) - o;
            float best = float.PositiveInfinity, bu = 0f, bv = 0f;
            int bestTri = -1;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = v[tris[i]], e1 = v[tris[i + 1]] - a, e2 = v[tris[i + 2]] - a;
                Vector3 p = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, p);
                if (MathF.Abs(det) < 1e-12f) continue;
                float inv = 1f / det;
                Vector3 s = o - a;
                float u = Vector3.Dot(s, p) * inv;
                if (u < 0f || u > 1f) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(d, q) * inv;
                if (w < 0f || u + w > 1f) continue;
                float t = Vector3.Dot(e2, q) * inv;
                if (t < 0f || t > maxDistance || t >= best) continue;
                best = t; bu = u; bv = w; bestTri = i;
            }
            if (bestTri < 0) return false;
            Vector3 n = tr.TransformDirection(Vector3.Cross(v[tris[bestTri + 1]] - v[tris[bestTri]], v[tris[bestTri + 2]] - v[tris[bestTri]])).normalized;
            // Back faces are hit, and their normal is turned toward the ray. Unity's queries skip
            // back faces by default, because Physics.queriesHitBackfaces is false.
            if (Vector3.Dot(n, ray.direction) > 0f) n = -n;
            Vector2 tc = Vector2.zero;
            if (uv.Length == v.Length)
                tc = uv[tris[bestTri]] * (1f - bu - bv) + uv[tris[bestTri + 1]] * bu + uv[tris[bestTri + 2]] * bv;
            hit = new RaycastHit { collider = this, point = ray.GetPoint(best), normal = n, distance = best, textureCoord = tc };
            return true;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Vector2 textureCoord { get; internal set; }
    }

    public struct ContactPoint
    {
        internal ContactPoint(Vector3 point, Vector3 normal) { this.point = point; this.normal = normal; }
        public Vector3 point { get; }
        /// <summary>Points away from the other collider, toward the receiver.</summary>
        public Vector3 normal { get; }
    }

    /// <summary>What the receiver of OnCollision* hit: the other collider and its body.</summary>
    public class Collision
    {
        internal Collision(Collider other, Vector3 relativeVelocity, ContactPoint[] contacts)
        {
            collider = other;
            rigidbody = other.attachedRigidbody;
            this.relativeVelocity = relativeVelocity;
            this.contacts = contacts;
        }

        public Collider collider { get; }
        public Rigidbody rigidbody { get; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; }
    }

    public static class Physics
    {
        internal const int DefaultRaycastLayers = ~4;
        const float ContactOffset = 0.01f, BounceThreshold = 2f, DefaultFriction = 0.6f;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>Exit for a gone pair only while both colliders are still live.</summary>
        static readonly ContactPairs<Collider, Vector3> s_Pairs = new ContactPairs<Collider, Vector3>("", c => c.attachedRigidbody, c => c.Live,
            (c, toA) => new Collision(toA ? c.b : c.a, toA ? c.velB - c.velA : c.velA - c.velB, new[] { new ContactPoint(c.point, toA ? c.normal : -c.normal) }));

        static Physics()
        {
            Host.FixedStep += Step;
            Host.BeforeUpdate += MousePick;
            Host.Resetting += () => gravity = new Vector3(0f, -9.81f, 0f);
        }

        /// <summary>Touching this runs the static constructor, which hooks the step into the player loop.</summary>
        internal static void Hook() { }

        internal struct Shape
        {
            public bool valid, sphere;
            public Vector3 center;
            public float radius;
            public Bounds box;

            public static Shape Sphere(Vector3 c, float r) => new Shape { valid = true, sphere = true, center = c, radius = r, box = new Bounds(c, Vector3.one * (2f * r)) };
            public static Shape Box(Bounds b) => new Shape { valid = true, center = b.center, box = b };

            public Shape Shifted(Vector3 d)
            {
                Shape s = this;
                s.center += d;
                s.box.center += d;
                return s;
            }
        }

        static bool InMask(Component c, int layerMask) => ((1 << c.gameObject.layer) & layerMask) != 0;

        static IEnumerable<Collider> Colliders(int layerMask)
            => Object.FindObjectsOfType<Collider>().Where(c => c.Live && InMask(c, layerMask));

        /// <summary>Contact of a with b: normal points from b toward a; depth &gt; 0 means overlap.</summary>
        static bool Touch(Shape a, Shape b, float offset, out Vector3 normal, out float depth, out Vector3 point)
        {
            normal = Vector3.up; depth = 0f; point = a.center;
            if (!a.valid || !b.valid) return false;
            if (a.sphere && b.sphere)
            {
                Vector3 d = a.center - b.center;
                float dist = d.magnitude;
                depth = a.radius + b.radius - dist;
                if (dist > 1e-6f) normal = d / dist;
                point = b.center + normal * b.radius;
                return depth >= -offset;
            }
            if (a.sphere || b.sphere)
            {
                bool flip = b.sphere;
                Shape s = flip ? b : a, box = flip ? a : b;
                Vector3 q = box.box.ClosestPoint(s.center), d = s.center - q;
                float dist = d.magnitude;
                if (dist > 1e-6f) { normal = d / dist; depth = s.radius - dist; }
                else
                {
                    Vector3 rel = s.center - box.box.center, e = box.box.extents;
                    float best = float.PositiveInfinity;
                    for (int i = 0; i < 3; i++)
                    {
                        float gap = e[i] - MathF.Abs(rel[i]);
                        if (gap < best) { best = gap; normal = Vector3.zero; normal[i] = rel[i] >= 0f ? 1f : -1f; }
                    }
                    depth = s.radius + best;
                }
                point = q;
                if (flip) normal = -normal;
                return depth >= -offset;
            }
            Vector3 amin = a.box.min, amax = a.box.max, bmin = b.box.min, bmax = b.box.max;
            depth = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float overlap = Mathf.Min(amax[i], bmax[i]) - Mathf.Max(amin[i], bmin[i]);
                if (overlap < -offset) return false;
                // Penetration: how far a must move down (below b) or up (above b) along this axis to be free of it.
                float down = amax[i] - bmin[i], up = bmax[i] - amin[i], pen = Mathf.Min(down, up);
                if (pen < depth)
                {
                    depth = pen;
                    normal = Vector3.zero;
                    normal[i] = up <= down ? 1f : -1f;
                }
            }
            point = (Vector3.Max(amin, bmin) + Vector3.Min(amax, bmax)) * 0.5f;
            return true;
        }

        // ---- the step ----
        static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (SpringJoint joint in Object.FindObjectsOfType<SpringJoint>()) joint.Apply();
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) body.Integrate(dt);

            // Colliders on a body first: pairs of two colliders without a body are never looked at.
            var live = Object.FindObjectsOfType<Collider>().Where(c => c.Live)
                .Select(c => (col: c, body: c.attachedRigidbody)).OrderBy(p => p.body == null).ToArray();
            Collider[] cols = live.Select(p => p.col).ToArray();
            Rigidbody[] bodies = live.Select(p => p.body).ToArray();
            int withBody = bodies.Count(b => b != null);
            var shapes = withBody == 0 ? new Shape[0] : cols.Select(c => c.Shape()).ToArray();

            for (int i = 0; i < withBody; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null || ra != null && ra == rb) continue;
                    if (ra != null && !ra.detectCollisions || rb != null && !rb.detectCollisions) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynA = ra != null && ra.Dynamic, dynB = rb != null && rb.Dynamic;
                    if (!trigger && !dynA && !dynB) continue;
                    if (s_Pairs.Ignored(a, b)) continue;
                    if (!Touch(shapes[i], shapes[j], ContactOffset, out Vector3 n, out float depth, out Vector3 point)) continue;
                    Contact c = s_Pairs.Add(a, b, trigger, n, point, ra != null ? ra.velocity : Vector3.zero, rb != null ? rb.velocity : Vector3.zero);
                    if (!trigger) Resolve(c, ra, rb, dynA, dynB, depth, cols, bodies, shapes);
                }
            s_Pairs.Dispatch();
        }

        /// <summary>Pushes the dynamic body (or both, by mass) out along the normal and removes velocity into the surface.</summary>
        static void Resolve(Contact c, Rigidbody ra, Rigidbody rb, bool dynA, bool dynB, float depth, Collider[] cols, Rigidbody[] bodies, Shape[] shapes)
        {
            float ia = dynA ? ra.InverseMass : 0f, ib = dynB ? rb.InverseMass : 0f, sum = ia + ib;
            if (sum <= 0f) return;
            Vector3 n = c.normal;
            if (depth > 0f)
            {
                if (dynA) Move(ra, n * (depth * ia / sum), cols, bodies, shapes);
                if (dynB) Move(rb, -n * (depth * ib / sum), cols, bodies, shapes);
            }
            Vector3 va = dynA ? ra.velocity : Vector3.zero, vb = dynB ? rb.velocity : Vector3.zero;
            float vn = Vector3.Dot(va - vb, n);
            if (vn >= 0f) return;
            PhysicMaterial ma = c.a.sharedMaterial, mb = c.b.sharedMaterial;
            float e = -vn < BounceThreshold ? 0f : ((ma != null ? ma.bounciness : 0f) + (mb != null ? mb.bounciness : 0f)) * 0.5f;
            // Only dynamic friction counts here, averaged between the two materials. Unity uses
            // static friction for surfaces at rest, and its material combine modes can choose
            // other than the average.
            float mu = ((ma != null ? ma.dynamicFriction : DefaultFriction) + (mb != null ? mb.dynamicFriction : DefaultFriction)) * 0.5f;
            // Only linear velocities change, and each pair has one contact point. Unlike Unity's
            // solver, an off-center contact gives no spin.
            float j = -(1f + e) * vn / sum;
            va += n * (j * ia);
            vb -= n * (j * ib);
            Vector3 rel = va - vb, vt = rel - n * Vector3.Dot(rel, n);
            float vtm = vt.magnitude;
            if (vtm > 1e-6f)
            {
                float jt = Mathf.Min(vtm / sum, mu * j);
                va -= vt / vtm * (jt * ia);
                vb += vt / vtm * (jt * ib);
            }
            if (dynA) ra.velocity = ra.ConstrainMove(va);
            if (dynB) rb.velocity = rb.ConstrainMove(vb);
        }

        static void Move(Rigidbody body, Vector3 delta, Collider[] cols, Rigidbody[] bodies, Shape[] shapes)
        {
            delta = body.ConstrainMove(delta);
            body.transform.position += delta;
            for (int k = 0; k < cols.Length; k++)
                if (bodies[k] == body) shapes[k] = shapes[k].Shifted(delta);
        }

        // ---- queries (answered from the current transforms) ----
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null) return;
            s_Pairs.Ignore(collider1, collider2, ignore);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        /// <summary>All colliders the ray enters, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
                if (c.Cast(ray, maxDistance, out RaycastHit hit)) hits.Add(hit);
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            Shape probe = Shape.Sphere(position, radius);
            return Colliders(layerMask).Where(c => Touch(probe, c.Shape(), 0f, out _, out _, out _)).ToArray();
        }

        // ---- mouse picking: OnMouseDown to the collider under the mouse (3D first, then 2D) ----
        static void MousePick()
        {
            if (!Input.GetMouseButtonDown(0)) return;
            Camera cam = Camera.main;
            if (cam == null) return;
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            GameObject target = null;
            if (Raycast(ray, out RaycastHit hit, float.PositiveInfinity, DefaultRaycastLayers)) target = hit.collider.gameObject;
            else
            {
                RaycastHit2D hit2 = Physics2D.GetRayIntersection(ray);
                if (hit2.collider != null) target = hit2.collider.gameObject;
            }
            // Only OnMouseDown is sent, and picking uses Camera.main alone. Unity also sends
            // OnMouseUp, OnMouseDrag, OnMouseEnter, OnMouseOver and OnMouseExit.
            if (target != null) Host.SendToScripts(target, "OnMouseDown", null);
        }
    }
}
