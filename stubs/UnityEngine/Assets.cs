// Stand-in for the Unity engine (UnityEngine): assets (textures, sprites, materials, shaders, fonts, text, audio clips)
// and the audio components. Pixels live in plain buffers; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        internal Color32[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            m_Pixels = new Color32[width * height];
        }

        internal override void AfterClone() => m_Pixels = (Color32[])m_Pixels.Clone();

        public TextureFormat format { get; }
        public static Texture2D blackTexture => Filled(Color.black);
        public static Texture2D whiteTexture => Filled(Color.white);

        static Texture2D Filled(Color c)
        {
            var t = new Texture2D(4, 4);
            t.SetPixels(Enumerable.Repeat(c, 16).ToArray());
            return t;
        }

        /// <summary>
        /// Out-of-range coordinates are always clamped to the edge here, whatever wrapMode says;
        /// Unity clamps or repeats them according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => m_Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public Color32[] GetPixels32() => (Color32[])m_Pixels.Clone();
        public void SetPixels(Color[] colors) { for (int i = 0; i < m_Pixels.Length && i < colors.Length; i++) m_Pixels[i] = colors[i]; }
        public void SetPixels32(Color32[] colors) => Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length));
        /// <summary>
        /// Does nothing here, because pixels are only kept in m_Pixels; in Unity, Apply uploads the
        /// changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color32[width * height];
            return true;
        }

        public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, true);

        /// <summary>Copies a block of RenderTexture.active (rows bottom first, as Unity) into this texture; blank when none is active.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            RenderTexture rt = RenderTexture.active;
            Color32[] src = rt != null ? rt.Buffer() : null;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int tx = destX + x, ty = destY + y, rx = sx + x, ry = sy + y;
                    if (tx < 0 || ty < 0 || tx >= width || ty >= height) continue;
                    bool inside = src != null && rx >= 0 && ry >= 0 && rx < rt.width && ry < rt.height;
                    m_Pixels[ty * width + tx] = inside ? src[ry * rt.width + rx] : new Color32(0, 0, 0, 0);
                }
        }
    }

    public class RenderTexture : Texture
    {
        internal Color32[] m_Pixels;

        static RenderTexture()
        {
            Host.Resetting += () => active = null;
            Camera.Rendered += cam =>
            {
                RenderTexture rt = cam.targetTexture;
                if (rt != null && (cam.clearFlags == CameraClearFlags.SolidColor || cam.clearFlags == CameraClearFlags.Skybox))
                    Array.Fill(rt.Buffer(), (Color32)cam.backgroundColor);
                if (rt != null) GL.DrawView(cam, rt);
            };
        }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
            m_Pixels = new Color32[width * height];
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public static RenderTexture active { get; set; }
        public bool Create() => true;

        /// <summary>Frees the contents; the texture is made again on its next use.</summary>
        public void Release() => Array.Clear(m_Pixels);

        /// <summary>The pixel buffer (rows bottom first), made to the current size on use.</summary>
        internal Color32[] Buffer()
        {
            if (m_Pixels == null || m_Pixels.Length != width * height) m_Pixels = new Color32[width * height];
            return m_Pixels;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds => new Bounds(new Vector3((rect.width * 0.5f - pivot.x) / pixelsPerUnit, (rect.height * 0.5f - pivot.y) / pixelsPerUnit), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit));

        /// <summary>pivot is given normalized, as in Unity; the sprite keeps it in pixels.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
            => new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        /// <summary>
        /// Always returns a new shader with the given name, even for a name no shader has; Unity's
        /// Shader.Find returns null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };

        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }

        internal static string NameOf(int id) => s_Ids.FirstOrDefault(p => p.Value == id).Key ?? id.ToString();
    }

    public class Material : Object
    {
        Dictionary<string, object> m_Props = new Dictionary<string, object>();
        HashSet<string> m_Keywords = new HashSet<string>();

        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source) : this(source.shader) { CopyPropertiesFromMaterial(source); name = source.name; renderQueue = source.renderQueue; }

        internal override void AfterClone()
        {
            m_Props = new Dictionary<string, object>(m_Props);
            m_Keywords = new HashSet<string>(m_Keywords);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureScale { get => Get("_MainTex_ST", Vector2.one); set => m_Props["_MainTex_ST"] = value; }
        public string[] shaderKeywords { get => m_Keywords.ToArray(); set { m_Keywords.Clear(); m_Keywords.UnionWith(value); } }

        T Get<T>(string key, T fallback) => m_Props.TryGetValue(key, out object v) && v is T t ? t : fallback;

        public void SetColor(string name, Color value) => m_Props[name] = value;
        public void SetColor(int id, Color value) => SetColor(Shader.NameOf(id), value);
        public Color GetColor(string name) => Get(name, Color.white);
        public void SetTexture(string name, Texture value) => m_Props[name] = value;
        public void SetTexture(int id, Texture value) => SetTexture(Shader.NameOf(id), value);
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetFloat(string name, float value) => m_Props[name] = value;
        public void SetFloat(int id, float value) => SetFloat(Shader.NameOf(id), value);
        public float GetFloat(string name) => Get(name, 0f);
        public void SetInt(string name, int value) => m_Props[name] = (float)value;
        public void SetInt(int id, int value) => SetInt(Shader.NameOf(id), value);
        public int GetInt(string name) => (int)GetFloat(name);
        public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);
        public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);
        /// <summary>Makes this the material GL quads are drawn with.</summary>
        public bool SetPass(int pass)
        {
            GL.s_Material = this;
            return true;
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (var p in mat.m_Props) m_Props[p.Key] = p.Value;
            shaderKeywords = mat.shaderKeywords;
        }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) => m_Bytes = Encoding.UTF8.GetBytes(text);
        public TextAsset(byte[] bytes) => m_Bytes = bytes;
        public string text => Encoding.UTF8.GetString(m_Bytes);
        public byte[] bytes => m_Bytes;
        public override string ToString() => text;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    /// <summary>Keeps what is playing and for how long; playOnAwake starts the clip when enabled.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public int priority = 128;
        float m_PlayStart = -1f, m_PlayLength;
        bool m_Paused;
        AudioClip m_Clip;

        public bool isPlaying => m_PlayStart >= 0f && !m_Paused && (loop || Time.time < m_PlayStart + m_PlayLength);

        /// <summary>Stand-in only (nothing is heard): the clip last started by Play or PlayOneShot while it sounds, else null.</summary>
        public AudioClip sounding => isPlaying && Time.time >= m_PlayStart ? m_Clip : null;
        public float time { get => m_PlayStart < 0f ? 0f : Time.time - m_PlayStart; set => m_PlayStart = Time.time - value; }

        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() => Stop();

        public void Play() => PlayDelayed(0f);

        public void PlayDelayed(float delay)
        {
            m_Paused = false;
            m_PlayStart = Time.time + delay;
            m_PlayLength = clip != null ? clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch)) : 0f;
            m_Clip = clip;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        /// <summary>
        /// volumeScale is ignored here, and a shot that would end no later than the sound already
        /// playing is dropped; Unity mixes a one-shot over whatever the source is playing. A shot
        /// that is played replaces the current clip, start time and length, so isPlaying, time and
        /// sounding follow it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || isPlaying && Time.time + clip.length <= m_PlayStart + m_PlayLength) return;
            m_Paused = false;
            m_PlayStart = Time.time;
            m_PlayLength = clip.length;
            m_Clip = clip;
        }

        public void Stop() { m_PlayStart = -1f; m_Paused = false; }
        public void Pause() => m_Paused = true;
    }
}
