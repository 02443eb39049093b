// Stand-in for the Unity engine (UnityEngine, UnityEngine.Rendering, UnityEngine.Profiling): renderers with bounds and camera
// visibility, meshes, GL/Graphics drawing into RenderTexture pixel buffers, particle systems, text meshes and the profiler.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A plain component with its own enabled flag, shared material, per-renderer material copy and visibility.</summary>
    public class Renderer : Component
    {
        static readonly List<Renderer> s_Visible = new List<Renderer>();

        public bool enabled = true;
        public Material sharedMaterial;
        public int sortingOrder;
        Material m_Instance;
        bool m_Visible;

        static Renderer()
        {
            Host.Render += UpdateVisibility;
            Host.Resetting += () => s_Visible.Clear();
        }

        /// <summary>The renderer's own copy of the shared material, made on first access (as Unity).</summary>
        public Material material
        {
            get
            {
                if (sharedMaterial == null || ReferenceEquals(sharedMaterial, m_Instance)) return sharedMaterial;
                m_Instance = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                return sharedMaterial = m_Instance;
            }
            set => sharedMaterial = value;
        }

        public bool isVisible => m_Visible;

        /// <summary>World-space box around the drawn shape (a point at the position when there is none).</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds();
                Vector3 c = local.center, e = local.extents;
                var world = new Bounds(transform.TransformPoint(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    world.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return world;
            }
        }

        internal virtual Bounds LocalBounds()
        {
            Mesh mesh = GetComponent<MeshFilter>()?.sharedMesh;
            return mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
        }

        /// <summary>Once per frame: a renderer is visible when its bounds overlap the view of an active, enabled camera.</summary>
        static void UpdateVisibility()
        {
            Camera[] cameras = Camera.allCameras;
            var now = new List<Renderer>();
            foreach (Renderer r in Object.FindObjectsOfType<Renderer>())
                if (r.enabled && cameras.Any(cam => (cam.cullingMask & (1 << r.gameObject.layer)) != 0 && Sees(cam, r.bounds)))
                    now.Add(r);
            foreach (Renderer r in s_Visible.Except(now).ToArray())
            {
                r.m_Visible = false;
                if (r) Host.SendToScripts(r.gameObject, "OnBecameInvisible", null);
            }
            foreach (Renderer r in now.Except(s_Visible).ToArray())
            {
                r.m_Visible = true;
                Host.SendToScripts(r.gameObject, "OnBecameVisible", null);
            }
            s_Visible.Clear();
            s_Visible.AddRange(now);
        }

        /// <summary>Box-against-view test in the camera's space (a box around the frustum for perspective cameras).</summary>
        static bool Sees(Camera cam, Bounds b)
        {
            Quaternion inv = Quaternion.Inverse(cam.transform.rotation);
            Vector3 origin = cam.transform.position;
            Vector3 min = Vector3.positiveInfinity, max = Vector3.negativeInfinity;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = inv * (b.center + Vector3.Scale(b.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)) - origin);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            if (max.z < cam.nearClipPlane || min.z > cam.farClipPlane) return false;
            float h = cam.orthographic ? cam.orthographicSize : Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad) * Mathf.Min(max.z, cam.farClipPlane);
            float w = h * cam.aspect;
            return min.x <= w && max.x >= -w && min.y <= h && max.y >= -h;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;

        internal override Bounds LocalBounds()
        {
            if (sprite == null) return new Bounds(Vector3.zero, Vector3.zero);
            Bounds b = sprite.bounds;
            b.center = new Vector3(flipX ? -b.center.x : b.center.x, flipY ? -b.center.y : b.center.y, b.center.z);
            return b;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }

    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        public Vector3[] positions = new Vector3[0];

        public Vector3 GetPosition(int index) => positions[index];

        internal override Bounds LocalBounds()
        {
            if (positions.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
            var b = new Bounds(positions[0], Vector3.zero);
            foreach (Vector3 p in positions) b.Encapsulate(useWorldSpace ? transform.InverseTransformPoint(p) : p);
            return b;
        }
    }

    /// <summary>Holds the mesh a MeshRenderer draws; reading mesh makes a copy for this filter (as Unity).</summary>
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        Mesh m_Instance;

        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null || ReferenceEquals(sharedMesh, m_Instance)) return sharedMesh;
                return sharedMesh = m_Instance = sharedMesh.Copy();
            }
            set => sharedMesh = m_Instance = value;
        }
    }

    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector4[] m_Tangents = new Vector4[0];
        Vector2[] m_Uv = new Vector2[0];
        int[] m_Triangles = new int[0];

        public Mesh() { name = ""; }

        /// <summary>Setting vertices recalculates the bounds, as Unity does.</summary>
        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set { m_Vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); RecalculateBounds(); } }
        /// <summary>
        /// Setting triangles leaves bounds as they were in this stub, unlike Unity, where assigning
        /// the triangle array recalculates the bounding volume.
        /// </summary>
        public int[] triangles { get => (int[])m_Triangles.Clone(); set => m_Triangles = (int[])(value ?? new int[0]).Clone(); }
        public Vector2[] uv { get => (Vector2[])m_Uv.Clone(); set => m_Uv = (Vector2[])(value ?? new Vector2[0]).Clone(); }
        public Vector3[] normals { get => (Vector3[])m_Normals.Clone(); set => m_Normals = (Vector3[])(value ?? new Vector3[0]).Clone(); }
        public Bounds bounds { get; set; }

        public void Clear()
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Tangents = new Vector4[0];
            m_Uv = new Vector2[0]; m_Triangles = new int[0];
            bounds = default;
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }

        /// <summary>Vertex normals as the normalized sum of the normals of the triangles that use each vertex.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += face; n[b] += face; n[c] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        /// <summary>Tangents along the u direction of each triangle's texture mapping (w = 1); +x when there are no uvs.</summary>
        public void RecalculateTangents()
        {
            var t = new Vector3[m_Vertices.Length];
            if (m_Uv.Length == m_Vertices.Length)
                for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
                {
                    int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                    Vector3 e1 = m_Vertices[b] - m_Vertices[a], e2 = m_Vertices[c] - m_Vertices[a];
                    Vector2 d1 = m_Uv[b] - m_Uv[a], d2 = m_Uv[c] - m_Uv[a];
                    float det = d1.x * d2.y - d2.x * d1.y;
                    if (Mathf.Abs(det) < 1e-8f) continue;
                    Vector3 dir = (e1 * d2.y - e2 * d1.y) / det;
                    t[a] += dir; t[b] += dir; t[c] += dir;
                }
            // Every tangent gets w = 1 here, unlike Unity's RecalculateTangents, which sets w to
            // -1 or 1 depending on whether the texture mapping is mirrored.
            m_Tangents = t.Select(v => v.sqrMagnitude > 0f ? new Vector4(v.normalized.x, v.normalized.y, v.normalized.z, 1f) : new Vector4(1f, 0f, 0f, 1f)).ToArray();
        }

        internal Mesh Copy() => new Mesh
        {
            name = name + " Instance", m_Vertices = m_Vertices, m_Normals = m_Normals, m_Tangents = m_Tangents,
            m_Uv = m_Uv, m_Triangles = m_Triangles, bounds = bounds,
        };
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    /// <summary>Plays from Play (or from creation with playOnAwake) for its duration, or until stopped when looping; no particles are simulated.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public bool loop = true;
        public bool playOnAwake = true;
        bool m_Played, m_Stopped, m_Paused;
        float m_Start = Time.time, m_PausedAt;

        public bool isPlaying => (m_Played || playOnAwake) && !m_Stopped && !m_Paused && gameObject.activeInHierarchy && (loop || Time.time < m_Start + duration);

        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps.m_Paused) ps.m_Start = Time.time - ps.m_PausedAt;
                else if (!ps.isPlaying) ps.m_Start = Time.time;
                ps.m_Played = true;
                ps.m_Stopped = ps.m_Paused = false;
            }
        }

        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) { ps.m_Stopped = true; ps.m_Paused = false; }
        }

        public void Pause() => Pause(true);
        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
                if (ps.isPlaying) { ps.m_PausedAt = Time.time - ps.m_Start; ps.m_Paused = true; }
        }

        /// <summary>Removes the live particles; none are simulated, so playing state is unchanged.</summary>
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { }
    }

    /// <summary>Immediate-mode drawing into RenderTexture.active's pixel buffer: Clear, and quads/triangles in pixel or 0..1 coordinates.</summary>
    public static class GL
    {
        public const int TRIANGLES = 4;
        public const int QUADS = 7;

        internal static Material s_Material;
        static Rect? s_View;                      // left, bottom, width, height of the loaded matrix; null = pixels of the target
        static readonly Stack<Rect?> s_Stack = new Stack<Rect?>();
        static int s_Mode;
        static Vector2 s_Uv;
        static Color s_Color = UnityEngine.Color.white;
        static readonly List<(Vector3 pos, Vector2 uv, Color color)> s_Vertices = new List<(Vector3, Vector2, Color)>();

        static GL() => Host.Resetting += () => { s_Material = null; s_View = null; s_Stack.Clear(); s_Vertices.Clear(); s_Color = UnityEngine.Color.white; };

        public static void PushMatrix() => s_Stack.Push(s_View);
        public static void PopMatrix() => s_View = s_Stack.Count > 0 ? s_Stack.Pop() : null;
        public static void LoadOrtho() => s_View = new Rect(0f, 0f, 1f, 1f);
        public static void LoadPixelMatrix(float left, float right, float bottom, float top) => s_View = new Rect(left, bottom, right - left, top - bottom);

        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) => Clear(clearDepth, clearColor, backgroundColor, 1f);

        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth)
        {
            // Only the colour is cleared. clearDepth and depth are ignored because the stub keeps
            // no depth buffer, unlike Unity, which also clears depth when asked.
            if (clearColor && RenderTexture.active != null) Array.Fill(RenderTexture.active.Buffer(), (Color32)backgroundColor);
        }

        public static void Begin(int mode)
        {
            s_Mode = mode;
            s_Vertices.Clear();
        }

        public static void Color(Color c) => s_Color = c;
        public static void TexCoord2(float x, float y) => s_Uv = new Vector2(x, y);
        public static void Vertex3(float x, float y, float z) => s_Vertices.Add((new Vector3(x, y, z), s_Uv, s_Color));

        /// <summary>Draws the vertices given since Begin with the material last set by SetPass.</summary>
        public static void End()
        {
            Texture tex = s_Material != null ? s_Material.mainTexture : null;
            Color tint = s_Material != null ? s_Material.color : UnityEngine.Color.white;
            int step = s_Mode == QUADS ? 4 : s_Mode == TRIANGLES ? 3 : 0;
            // Any mode other than TRIANGLES or QUADS discards its vertices and draws nothing in
            // this stub, unlike Unity, which also draws GL.LINES, GL.LINE_STRIP and
            // GL.TRIANGLE_STRIP.
            if (step == 0) { s_Vertices.Clear(); return; }
            for (int i = 0; i + step <= s_Vertices.Count; i += step)
            {
                DrawTriangle(s_Vertices[i], s_Vertices[i + 1], s_Vertices[i + 2], tex, tint);
                if (step == 4) DrawTriangle(s_Vertices[i], s_Vertices[i + 2], s_Vertices[i + 3], tex, tint);
            }
            s_Vertices.Clear();
        }

        /// <summary>Draws a texture into a rectangle of the loaded matrix (top of the texture at yMin, as Unity), tinted by the material colour.</summary>
        internal static void DrawTexture(Rect r, Texture texture, Material mat)
        {
            Color tint = mat != null ? mat.color : UnityEngine.Color.white;
            var white = UnityEngine.Color.white;
            var a = (new Vector3(r.xMin, r.yMin), new Vector2(0f, 1f), white);
            var b = (new Vector3(r.xMax, r.yMin), new Vector2(1f, 1f), white);
            var c = (new Vector3(r.xMax, r.yMax), new Vector2(1f, 0f), white);
            var d = (new Vector3(r.xMin, r.yMax), new Vector2(0f, 0f), white);
            DrawTriangle(a, b, c, texture, tint);
            DrawTriangle(a, c, d, texture, tint);
        }

        /// <summary>A camera's view drawn into its target: each enabled renderer on its culling layers, far first, as the quad of
        /// its local box, with the whole sprite texture tinted by the sprite colour, or the material's colour layer `_ColorTex`
        /// (else its main texture) tinted by the material colour.</summary>
        internal static void DrawView(Camera cam, RenderTexture rt)
        {
            RenderTexture active = RenderTexture.active;
            Rect? view = s_View;
            RenderTexture.active = rt;
            s_View = new Rect(0f, 0f, 1f, 1f);
            var white = UnityEngine.Color.white;
            foreach (Renderer r in Object.FindObjectsOfType<Renderer>()
                .Where(r => r.enabled && (cam.cullingMask & (1 << r.gameObject.layer)) != 0)
                .OrderByDescending(r => cam.WorldToViewportPoint(r.transform.position).z))
            {
                Material mat = r.sharedMaterial;
                Texture tex = r is SpriteRenderer s ? s.sprite?.texture : mat?.GetTexture("_ColorTex") ?? mat?.mainTexture;
                if (tex == null || tex == rt) continue;
                Color tint = r is SpriteRenderer sr ? sr.color : mat.color;
                Bounds b = r.LocalBounds();
                (Vector3, Vector2, Color) V(float u, float v) => (cam.WorldToViewportPoint(r.transform.TransformPoint(b.center + new Vector3((u * 2f - 1f) * b.extents.x, (v * 2f - 1f) * b.extents.y))), new Vector2(u, v), white);
                DrawTriangle(V(0f, 0f), V(1f, 0f), V(1f, 1f), tex, tint);
                DrawTriangle(V(0f, 0f), V(1f, 1f), V(0f, 1f), tex, tint);
            }
            s_View = view;
            RenderTexture.active = active;
        }

        /// <summary>Fills the pixels whose centres lie in the triangle (nearest texture sampling, written over the target).</summary>
        static void DrawTriangle((Vector3 pos, Vector2 uv, Color color) v0, (Vector3 pos, Vector2 uv, Color color) v1, (Vector3 pos, Vector2 uv, Color color) v2, Texture tex, Color tint)
        {
            RenderTexture rt = RenderTexture.active;
            if (rt == null) return;
            Color32[] dst = rt.Buffer();
            int w = rt.width, h = rt.height;
            Rect view = s_View ?? new Rect(0f, 0f, w, h);
            Vector2 P(Vector3 p) => new Vector2((p.x - view.x) / view.width * w, (p.y - view.y) / view.height * h);
            Vector2 p0 = P(v0.pos), p1 = P(v1.pos), p2 = P(v2.pos);
            float area = (p1.x - p0.x) * (p2.y - p0.y) - (p2.x - p0.x) * (p1.y - p0.y);
            if (Mathf.Abs(area) < 1e-9f) return;
            Color32[] src = tex is Texture2D t2 ? t2.m_Pixels : tex is RenderTexture srt ? srt.Buffer() : null;
            int minX = Math.Max(0, (int)Math.Floor(Math.Min(p0.x, Math.Min(p1.x, p2.x)))), maxX = Math.Min(w - 1, (int)Math.Ceiling(Math.Max(p0.x, Math.Max(p1.x, p2.x))));
            int minY = Math.Max(0, (int)Math.Floor(Math.Min(p0.y, Math.Min(p1.y, p2.y)))), maxY = Math.Min(h - 1, (int)Math.Ceiling(Math.Max(p0.y, Math.Max(p1.y, p2.y))));
            for (int y = minY; y <= maxY; y++)
                for (int x = minX; x <= maxX; x++)
                {
                    float px = x + 0.5f, py = y + 0.5f;
                    float b0 = ((p1.x - px) * (p2.y - py) - (p2.x - px) * (p1.y - py)) / area;
                    float b1 = ((p2.x - px) * (p0.y - py) - (p0.x - px) * (p2.y - py)) / area;
                    float b2 = 1f - b0 - b1;
                    if (b0 < -1e-5f || b1 < -1e-5f || b2 < -1e-5f) continue;
                    Color c = (v0.color * b0 + v1.color * b1 + v2.color * b2) * tint;
                    if (src != null && tex.width > 0 && tex.height > 0)
                    {
                        Vector2 uv = v0.uv * b0 + v1.uv * b1 + v2.uv * b2;
                        int tx = Mathf.Clamp((int)(uv.x * tex.width), 0, tex.width - 1), ty = Mathf.Clamp((int)(uv.y * tex.height), 0, tex.height - 1);
                        c *= (Color)src[ty * tex.width + tx];
                    }
                    dst[y * w + x] = c;
                }
        }
    }

    public static class Graphics
    {
        public static void DrawTexture(Rect screenRect, Texture texture) => DrawTexture(screenRect, texture, null);
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) => GL.DrawTexture(screenRect, texture, mat);
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
    public enum BlendMode { Zero, One, DstColor, SrcColor, OneMinusDstColor, SrcAlpha, OneMinusSrcColor, DstAlpha, OneMinusDstAlpha, SrcAlphaSaturate, OneMinusSrcAlpha }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        /// <summary>Textures count 4 bytes a pixel; other objects a small fixed size.</summary>
        public static long GetRuntimeMemorySizeLong(Object o) => o is Texture t ? (long)t.width * t.height * 4 : o != null ? 256 : 0;
        /// <summary>
        /// Reports the .NET garbage collector's managed heap size, unlike Unity, whose value counts
        /// memory taken by the engine's native allocators.
        /// </summary>
        public static long GetTotalAllocatedMemoryLong() => GC.GetTotalMemory(false);
    }
}
