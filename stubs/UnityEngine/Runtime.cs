// Stand-in for the Unity engine (UnityEngine): Time, Input, Screen, Application, Debug, PlayerPrefs and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        static float s_FrameTime, s_FrameDelta;
        static double s_Scaled, s_Unscaled, s_Fixed;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime = (float)(s_Unscaled += dt);
            // dt is applied as given, with no cap, whereas Unity limits deltaTime to
            // Time.maximumDeltaTime after a long frame.
            s_FrameDelta = dt * timeScale;
            s_FrameTime = (float)(s_Scaled += s_FrameDelta);
        }

        /// <summary>Advances the fixed clock by one step when it lags behind the frame; inside a step time is fixedTime.</summary>
        internal static bool NextFixedStep()
        {
            if (s_Fixed + fixedDeltaTime > s_Scaled + 1e-5) return false;
            fixedTime = (float)(s_Fixed += fixedDeltaTime);
            time = fixedTime;
            deltaTime = fixedDeltaTime;
            return true;
        }

        internal static void EndFixedSteps()
        {
            time = s_FrameTime;
            deltaTime = s_FrameDelta;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = s_FrameTime = s_FrameDelta = 0f;
            s_Scaled = s_Unscaled = s_Fixed = 0d;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2,
        /// <summary>Not a Unity key: the room code reads it as Android's back key; `key AndroidBack` raises it.</summary>
        AndroidBack = 1000,
    }

    public static class Input
    {
        static readonly List<Touch> s_Touches = new List<Touch>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static readonly bool[] s_Mouse = new bool[3], s_MouseDown = new bool[3], s_MouseUp = new bool[3];
        static Vector2 s_LastTouch;

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches => s_Touches.ToArray();
        public static int touchCount => s_Touches.Count;
        public static bool GetMouseButton(int button) => button < 3 && s_Mouse[button];
        public static bool GetMouseButtonDown(int button) => button < 3 && s_MouseDown[button];
        public static bool GetMouseButtonUp(int button) => button < 3 && s_MouseUp[button];
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);

        /// <summary>Feeds one touch for this frame; the first finger also drives mouse button 0, as Unity simulates it.</summary>
        public static void FeedTouch(Vector2 position, TouchPhase phase)
        {
            Vector2 delta = phase == TouchPhase.Began ? Vector2.zero : position - s_LastTouch;
            s_LastTouch = position;
            // Every fed touch gets fingerId 0 and tapCount 1, so several fingers or quick repeated
            // taps are not told apart, unlike Unity, which gives each finger its own fingerId and
            // counts taps.
            s_Touches.Add(new Touch { fingerId = 0, position = position, rawPosition = position, deltaPosition = delta, phase = phase, tapCount = 1, deltaTime = Time.deltaTime });
            mousePosition = position;
            if (phase == TouchPhase.Began) { s_Mouse[0] = true; s_MouseDown[0] = true; }
            else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) { s_Mouse[0] = false; s_MouseUp[0] = true; }
        }

        /// <summary>Presses (down) or releases a key for this frame.</summary>
        public static void FeedKey(KeyCode key, bool down)
        {
            if (down) s_Down.Add(key);
            else s_Up.Add(key);
        }

        internal static void EndFrame()
        {
            s_Touches.Clear(); s_Down.Clear(); s_Up.Clear();
            Array.Clear(s_MouseDown, 0, 3); Array.Clear(s_MouseUp, 0, 3);
        }

        internal static void Reset()
        {
            EndFrame();
            Array.Clear(s_Mouse, 0, 3);
            mousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height start at fixed values and can be set directly here, while in Unity they
        /// are read-only and report the real window or display size.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get; set; } = 320f;
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public enum RuntimePlatform { Android = 11, IPhonePlayer = 8, LinuxPlayer = 13 }

    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        /// <summary>PLAYER_DATA, or a folder under the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("PLAYER_DATA");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".player-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying => true;
        /// <summary>
        /// The platform is always Android, whatever machine the host runs on, unlike Unity, which
        /// reports the platform it is actually running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// Version and identifier are fixed strings here, whereas Unity reads them from the
        /// project's player settings.
        /// </summary>
        public static string version => "1.0";
        public static string identifier => "com.example.player";
        public static void Quit() => Host.Quit();
        /// <summary>
        /// OpenURL only logs the address, whereas Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class Debug
    {
        public static bool isDebugBuild => false;
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// The context object is dropped, whereas Unity uses it to point at that object in the
        /// editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.WriteLine("W: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("E: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => LogError(exception);
        public static void LogException(Exception exception, Object context) => LogError(exception);
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + message); }
        /// <summary>
        /// DrawLine draws nothing and Break does not pause here, whereas in Unity they draw a line
        /// in the Scene view and pause the editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
        public static void Break() { }
    }

    /// <summary>PlayerPrefs kept in PLAYER_DATA/prefs.json, written at the end of a frame that changed them and on Save.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public SortedDictionary<string, int> Int { get; set; } = new SortedDictionary<string, int>();
            public SortedDictionary<string, float> Float { get; set; } = new SortedDictionary<string, float>();
            public SortedDictionary<string, string> String { get; set; } = new SortedDictionary<string, string>();
        }

        static Store s_Store;
        static bool s_Dirty;

        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");

        static Store Data
        {
            get
            {
                if (s_Store == null) Load();
                return s_Store;
            }
        }

        internal static void Load()
        {
            string path = FilePath;
            s_Store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
            s_Dirty = false;
        }

        static void Remove(string key)
        {
            Data.Int.Remove(key); Data.Float.Remove(key); Data.String.Remove(key);
            s_Dirty = true;
        }

        public static void SetInt(string key, int value) { Remove(key); Data.Int[key] = value; }
        public static void SetFloat(string key, float value) { Remove(key); Data.Float[key] = value; }
        public static void SetString(string key, string value) { Remove(key); Data.String[key] = value ?? ""; }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.Int.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Data.Float.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.String.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool HasKey(string key) => Data.Int.ContainsKey(key) || Data.Float.ContainsKey(key) || Data.String.ContainsKey(key);
        public static void DeleteAll() { s_Store = new Store(); s_Dirty = true; }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));
            s_Dirty = false;
        }

        internal static void Flush() { if (s_Dirty) Save(); }

        /// <summary>Every key with its value, for the Player's prefs command.</summary>
        public static IEnumerable<KeyValuePair<string, object>> All()
            => Data.Int.Select(p => new KeyValuePair<string, object>(p.Key, p.Value))
                .Concat(Data.Float.Select(p => new KeyValuePair<string, object>(p.Key, p.Value)))
                .Concat(Data.String.Select(p => new KeyValuePair<string, object>(p.Key, p.Value)))
                .OrderBy(p => p.Key, StringComparer.Ordinal);
    }

    /// <summary>Assets by path: what the host registered, else a blank placeholder for art, sound and fonts.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Func<Object>> s_Factories = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        public static void Register(string path, Func<Object> factory) { s_Factories[path] = factory; s_Loaded.Remove(path); }
        public static void Register(string path, Object asset) => Register(path, () => asset);

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (!s_Loaded.TryGetValue(path, out Object asset) || !asset)
            {
                // For a path the host never registered, art, sound, material and font types get a
                // blank placeholder instead of null, which is what Unity returns for a missing
                // resource. Any other type still gives null.
                asset = s_Factories.TryGetValue(path, out var make) ? make() : Placeholder(path, type);
                if (asset == null) return null;
                s_Loaded[path] = asset;
            }
            if (type == typeof(Texture2D) && asset is Sprite s) return s.texture;
            if (type == typeof(Sprite) && asset is Texture2D t) return Sprite.Create(t, new Rect(0f, 0f, t.width, t.height), new Vector2(0.5f, 0.5f));
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        static Object Placeholder(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            Object blank;
            if (type == typeof(Sprite)) blank = Sprite.Create(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Object)) blank = new Texture2D(100, 100);
            else if (type == typeof(AudioClip)) blank = AudioClip.Create(name, 44100, 1, 44100, false);
            else if (type == typeof(Material)) blank = new Material(Shader.Find("Standard"));
            else if (type == typeof(Font)) blank = new Font(name);
            else return null;
            blank.name = name;
            return blank;
        }

        /// <summary>
        /// This does nothing here, whereas Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            // The operation is already complete when it is returned, whereas in Unity it finishes
            // on a later frame.
            op.Complete();
            return op;
        }

        internal static void Reset() => s_Loaded.Clear();
    }
}
