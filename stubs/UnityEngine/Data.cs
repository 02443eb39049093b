// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): data types and helpers: AnimationCurve, Gradient,
// LayerMask, JsonUtility, ImageConversion (PNG through StbImageSharp/StbImageWriteSharp) and AudioMixer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using StbImageSharp;
using StbImageWriteSharp;
using ReadComponents = StbImageSharp.ColorComponents;
using WriteComponents = StbImageWriteSharp.ColorComponents;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>Keys with tangents, evaluated by cubic Hermite interpolation and clamped outside the keys.</summary>
    [Serializable]
    public class AnimationCurve
    {
        /// <summary>
        /// keys is a plain field, so changing an element in place changes the curve, unlike Unity,
        /// whose keys property hands out a copy.
        /// </summary>
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }

        public int length => keys.Length;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));

        /// <summary>Inserts a key in time order; -1 when a key already has that time.</summary>
        public int AddKey(Keyframe key)
        {
            if (keys.Any(k => k.time == key.time)) return -1;
            keys = keys.Append(key).OrderBy(k => k.time).ToArray();
            return Array.FindIndex(keys, k => k.time == key.time);
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            if (time >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            int i = 1;
            while (keys[i].time < time) i++;
            Keyframe a = keys[i - 1], b = keys[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
                 + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    /// <summary>Colour and alpha keys blended linearly (white, opaque by default, as a new Unity gradient).</summary>
    [Serializable]
    public class Gradient
    {
        /// <summary>
        /// Both key arrays are plain fields, so editing an element in place alters the gradient,
        /// unlike Unity, whose colorKeys and alphaKeys properties return copies.
        /// </summary>
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public Color Evaluate(float time)
        {
            Color c = Blend(colorKeys.Select(k => (k.time, (Vector4)k.color)).ToArray(), time, Color.white);
            c.a = Blend(alphaKeys.Select(k => (k.time, new Vector4(k.alpha, 0f, 0f, 0f))).ToArray(), time, Vector4.one).x;
            return c;
        }

        static Vector4 Blend((float time, Vector4 v)[] keys, float t, Vector4 fallback)
        {
            if (keys.Length == 0) return fallback;
            keys = keys.OrderBy(k => k.time).ToArray();
            if (t <= keys[0].time) return keys[0].v;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                {
                    float span = keys[i].time - keys[i - 1].time;
                    return Vector4.Lerp(keys[i - 1].v, keys[i].v, span <= 0f ? 1f : (t - keys[i - 1].time) / span);
                }
            return keys[keys.Length - 1].v;
        }
    }

    /// <summary>A bit mask of layers. Layer names: the built-ins plus the names the host gives with SetLayerName.</summary>
    public struct LayerMask
    {
        static readonly string[] s_Names = new string[32];
        [SerializeField] int m_Mask;

        static LayerMask()
        {
            s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast"; s_Names[4] = "Water"; s_Names[5] = "UI";
        }

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        /// <summary>Names a layer (project settings; kept across Host.Reset).</summary>
        public static void SetLayerName(int layer, string name) => s_Names[layer] = name;
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_Names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    /// <summary>JSON over the fields Unity serializes: primitives, enums as numbers, strings, arrays and lists, nested
    /// serializable classes and structs; Unity objects are written as {"instanceID":n} and not read back.</summary>
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(writer, obj, 0);
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                return Read(doc.RootElement, type, NewInstance(type), 0);
            }
        }

        static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Host.SerializedFields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                Write(w, f.GetValue(obj), f.FieldType, depth + 1);
            }
            w.WriteEndObject();
        }

        static void Write(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0);
                w.WriteEndObject();
            }
            else if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(float) || t == typeof(double))
            {
                double d = Convert.ToDouble(v);
                if (!double.IsFinite(d)) w.WriteStringValue(d.ToString(System.Globalization.CultureInfo.InvariantCulture));
                else if (t == typeof(float)) w.WriteNumberValue((float)v);
                else w.WriteNumberValue(d);
            }
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t.IsArray || IsList(t))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null && depth < MaxDepth)
                    foreach (object item in (IList)v) Write(w, item, et, depth + 1);
                w.WriteEndArray();
            }
            else if (depth < MaxDepth) WriteObject(w, v ?? NewInstance(t), depth);
            else w.WriteNullValue();
        }

        static object Read(JsonElement e, Type t, object existing, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t)) return existing;
            switch (e.ValueKind)
            {
                case JsonValueKind.Null:
                case JsonValueKind.Undefined:
                    return existing;
                case JsonValueKind.String when t == typeof(string):
                    return e.GetString();
                case JsonValueKind.String when t == typeof(float) || t == typeof(double):
                    return Convert.ChangeType(double.Parse(e.GetString(), System.Globalization.CultureInfo.InvariantCulture), t);
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return t == typeof(bool) ? e.GetBoolean() : existing;
                case JsonValueKind.Number:
                    if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
                    if (t == typeof(float)) return e.GetSingle();
                    if (t == typeof(double)) return e.GetDouble();
                    if (t == typeof(ulong)) return e.GetUInt64();
                    if (t == typeof(bool)) return e.GetDouble() != 0;
                    if (t.IsPrimitive) return Convert.ChangeType(e.TryGetInt64(out long l) ? l : (long)e.GetDouble(), t);
                    if (t == typeof(string)) return e.GetRawText();
                    return existing;
                case JsonValueKind.Array when t.IsArray || IsList(t):
                    Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    var items = e.EnumerateArray().Select(x => Read(x, et, Default(et), depth + 1)).ToList();
                    if (t.IsArray)
                    {
                        Array array = Array.CreateInstance(et, items.Count);
                        for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                        return array;
                    }
                    var list = (IList)NewInstance(t);
                    foreach (object item in items) list.Add(item);
                    return list;
                case JsonValueKind.Object when depth < MaxDepth && !t.IsPrimitive && t != typeof(string) && !t.IsArray && !IsList(t):
                    object target = existing ?? NewInstance(t);
                    foreach (FieldInfo f in Host.SerializedFields(t))
                        if (e.TryGetProperty(f.Name, out JsonElement p)) f.SetValue(target, Read(p, f.FieldType, f.GetValue(target), depth + 1));
                    return target;
            }
            return existing;
        }

        static object Default(Type t) => t.IsValueType ? Activator.CreateInstance(t) : t == typeof(string) || typeof(Object).IsAssignableFrom(t) ? null : NewInstance(t);
    }

    /// <summary>PNG reading and writing; Unity keeps the bottom row first, so rows are flipped to and from the file.</summary>
    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            int w = tex.width, h = tex.height;
            bool rgb = tex.format == TextureFormat.RGB24;
            int n = rgb ? 3 : 4;
            var data = new byte[w * h * n];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color32 c = tex.m_Pixels[(h - 1 - y) * w + x];
                    int o = (y * w + x) * n;
                    data[o] = c.r; data[o + 1] = c.g; data[o + 2] = c.b;
                    if (!rgb) data[o + 3] = c.a;
                }
            using var stream = new MemoryStream();
            new ImageWriter().WritePng(data, w, h, rgb ? WriteComponents.RedGreenBlue : WriteComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }

        public static bool LoadImage(this Texture2D tex, byte[] data) => LoadImage(tex, data, false);

        /// <summary>Reads a PNG (or JPG) into the texture, resizing it to the image; false when the data is not an image.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            // markNonReadable is ignored and the pixels stay readable, unlike Unity, which drops
            // the texture's readable copy when it is true.
            ImageResult img;
            try { img = ImageResult.FromMemory(data, ReadComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img == null) return false;
            tex.Resize(img.Width, img.Height);
            for (int y = 0; y < img.Height; y++)
                for (int x = 0; x < img.Width; x++)
                {
                    int o = (y * img.Width + x) * 4;
                    tex.m_Pixels[(img.Height - 1 - y) * img.Width + x] = new Color32(img.Data[o], img.Data[o + 1], img.Data[o + 2], img.Data[o + 3]);
                }
            return true;
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps the exposed parameters (MusicVolume and SFXVolume in dB, 0 by default); SetFloat fails for other names.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Values = new Dictionary<string, float> { ["MusicVolume"] = 0f, ["SFXVolume"] = 0f };

        public bool SetFloat(string name, float value)
        {
            if (!m_Values.ContainsKey(name)) return false;
            m_Values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => m_Values.TryGetValue(name, out value);
    }
}
