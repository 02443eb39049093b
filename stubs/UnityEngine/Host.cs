// Stand-in for the Unity engine (UnityEngine): the player loop. It keeps the live objects, runs the
// message lifecycle by reflection, schedules coroutines and Invoke calls, destroys at the end of the
// frame and loads the scenes registered by the host program (the Player).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour target, string method, float time)> s_Invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float time)> s_Destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static int s_Suspend;
        static int? s_PendingScene;

        /// <summary>Length of one frame in game seconds when the Player runs frames.</summary>
        public static float FrameStep = 0.02f;
        /// <summary>Raised once per physics step, after FixedUpdate (physics stand-in).</summary>
        public static event Action FixedStep;
        /// <summary>Raised before Update (input-driven messages such as OnMouseDown).</summary>
        public static event Action BeforeUpdate;
        /// <summary>Raised after Update and coroutines (tween drivers).</summary>
        public static event Action AfterUpdate;
        /// <summary>Raised after LateUpdate, where the frame would be rendered.</summary>
        public static event Action Render;
        /// <summary>Raised by Reset so stand-in modules clear their own state.</summary>
        public static event Action Resetting;
        /// <summary>Raised when the application goes to the background (true) or comes back (false).</summary>
        public static event Action<bool> Paused;
        public static bool QuitRequested { get; internal set; }

        // ---- objects ----
        internal static void Register(GameObject go) => s_Objects.Add(go);

        internal static IEnumerable<GameObject> Roots()
            => s_Objects.Where(go => !go.m_Destroyed && go.transform.parent == null && !go.m_IsPrefab).ToArray();

        /// <summary>All objects of the loaded scenes (templates left out), in hierarchy order.</summary>
        internal static IEnumerable<GameObject> SceneObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject root in Roots()) Walk(root.transform, list);
            return list;
        }

        static void Walk(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform c in t.m_Children) Walk(c, list);
        }

        internal static int RootIndex(GameObject go) => Roots().ToList().IndexOf(go);

        /// <summary>Marks a GameObject as a template ("prefab"): kept out of the scene, its scripts never run.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.transform.SetParent(null, false);
            bool was = go.activeInHierarchy;
            go.m_IsPrefab = true;
            ActivationChanged(go, was);
            return go;
        }

        static IEnumerable<Behaviour> Behaviours()
        {
            foreach (GameObject go in SceneObjects())
                if (go.m_ActiveSelf)
                    foreach (Component c in go.m_Components.ToArray())
                        if (c is Behaviour b) yield return b;
        }

        // ---- lifecycle ----
        internal static void ComponentAdded(Component c)
        {
            if (s_Suspend == 0 && c is Behaviour b && c.gameObject.activeInHierarchy) Activate(b);
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (s_Suspend > 0) return;
            bool now = go.activeInHierarchy;
            if (now && !wasActive) ActivateTree(go);
            else if (!now && wasActive) DeactivateTree(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (s_Suspend > 0) return;
            if (b.enabled) Activate(b);
            else if (b.m_EnableCalled) { b.m_EnableCalled = false; Call(b, "OnDisable"); }
        }

        static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is Behaviour b) Activate(b);
            foreach (Transform child in go.transform.m_Children.ToArray()) ActivateTree(child.gameObject);
        }

        static void Activate(Behaviour b)
        {
            if (b.m_Destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.m_Awoken) { b.m_Awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.m_EnableCalled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
            {
                b.m_EnableCalled = true;
                Call(b, "OnEnable");
            }
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) StopCoroutines(co => co.m_Owner == mb);
                if (c is Behaviour b && b.m_EnableCalled) { b.m_EnableCalled = false; Call(b, "OnDisable"); }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) DeactivateTree(child.gameObject);
        }

        static void RunStarts()
        {
            foreach (Behaviour b in Behaviours().ToArray())
            {
                if (b.m_Started || !b.m_EnableCalled || !b.isActiveAndEnabled) continue;
                b.m_Started = true;
                if (Call(b, "Start") is IEnumerator routine && b is MonoBehaviour mb) StartCoroutine(mb, routine, "Start");
            }
        }

        static void RunMessage(string method)
        {
            foreach (Behaviour b in Behaviours().ToArray())
                if (b.m_Started && b.isActiveAndEnabled) Call(b, method);
        }

        /// <summary>Finds a method by name on the type or its bases, private ones included (most derived first).</summary>
        public static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1)
                     .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return s_Methods[(type, name)] = m;
        }

        static object Call(object target, string method)
        {
            MethodInfo m = FindMethod(target.GetType(), method);
            return m == null || m.GetParameters().Length > 0 ? null : Invoke(target, m, null);
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            catch (ArgumentException e) { Debug.LogError(m.Name + ": " + e.Message); return null; }
        }

        /// <summary>The fields a scene or prefab would store for an object of this type (the serialization rules).</summary>
        public static FieldInfo[] SerializedFields(Type type) => Serialization.Fields(type);

        /// <summary>Sends a message: calls the named method with the value when it takes one argument. True when the method exists.</summary>
        internal static bool Message(object target, string method, object value)
        {
            MethodInfo m = FindMethod(target.GetType(), method);
            if (m == null) return false;
            Invoke(target, m, m.GetParameters().Length == 0 ? null : new[] { value });
            return true;
        }

        /// <summary>Sends a message to every active, enabled script of the object (collision and trigger messages).</summary>
        public static void SendToScripts(GameObject go, string method, object value)
        {
            // Only active, enabled scripts receive collision and trigger messages in this stub.
            // Unity also sends these messages to disabled scripts.
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Message(mb, method, value);
        }

        // ---- coroutines and Invoke ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            s_Coroutines.Add(co);
            co.Advance();
            if (co.m_Done) s_Coroutines.Remove(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_Coroutines.Where(c => match(c)).ToArray()) co.m_Done = true;
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        enum Phase { Fixed, Update, EndOfFrame }

        static void ResumeCoroutines(Phase phase)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (!co.m_Owner || !co.m_Owner.gameObject.activeInHierarchy) { co.m_Done = true; continue; }
                if (Ready(co, phase)) co.Advance();
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            switch (co.m_Wait)
            {
                case WaitForFixedUpdate _: return phase == Phase.Fixed;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
            }
            if (phase != Phase.Update || Time.frameCount < co.m_ResumeFrame) return false;
            switch (co.m_Wait)
            {
                case WaitForSeconds _: return Time.time + 1e-4f >= co.m_ResumeTime;
                case WaitForSecondsRealtime _: return Time.unscaledTime >= co.m_ResumeTime;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case AsyncOperation a: return a.isDone;
                case Coroutine c: return c.m_Done;
                default: return true;
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time)
            => s_Invokes.Add((target, method, Time.time + time));

        internal static void CancelInvokes(MonoBehaviour target, string method)
            => s_Invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));

        internal static bool IsInvoking(MonoBehaviour target, string method)
            => s_Invokes.Any(i => i.target == (object)target && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var inv in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(inv) || Time.time < inv.time) continue;
                s_Invokes.Remove(inv);
                if (!inv.target) continue;
                Message(inv.target, inv.method, null);
            }
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object obj, float time) => s_Destroys.Add((obj, time));

        static void ProcessDestroys()
        {
            foreach (var d in s_Destroys.ToArray())
            {
                if (d.time > Time.time) continue;
                s_Destroys.Remove(d);
                if (d.obj) DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy) DeactivateTree(go);
                    DestroyTree(go);
                    go.transform.m_Parent?.m_Children.Remove(go.transform);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.gameObject.m_Components.Remove(c);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.m_Children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb) { StopCoroutines(co => co.m_Owner == mb); CancelInvokes(mb, null); }
            if (c is Behaviour b)
            {
                if (b.m_EnableCalled) { b.m_EnableCalled = false; Call(b, "OnDisable"); }
                if (b.m_Awoken) Call(b, "OnDestroy");
            }
            c.m_Destroyed = true;
        }

        // ---- scenes ----
        internal static void RequestScene(int index) => s_PendingScene = index;

        /// <summary>Unloads every object but those kept with DontDestroyOnLoad, then builds and wakes the registered scene.</summary>
        public static void LoadSceneNow(int index)
        {
            s_PendingScene = null;
            foreach (GameObject root in Roots().Where(r => !r.m_DontDestroy)) DestroyNow(root);
            Action build = SceneManagement.SceneManager.Activate(index);
            s_Suspend++;
            try { build?.Invoke(); }
            finally { s_Suspend--; }
            foreach (GameObject root in Roots()) ActivateTree(root);
            SceneManagement.SceneManager.RaiseLoaded();
        }

        /// <summary>Runs code with the lifecycle held back, as while a scene or a clone is being built.</summary>
        internal static T Suspended<T>(Func<T> build)
        {
            s_Suspend++;
            try { return build(); }
            finally { s_Suspend--; }
        }

        internal static void Wake(GameObject go) => ActivationChanged(go, false);

        // ---- the frame ----
        /// <summary>Runs one frame: FixedUpdate steps, Update, coroutines, LateUpdate, render, end of frame.</summary>
        public static void Frame() => Frame(FrameStep);

        public static void Frame(float dt)
        {
            Time.BeginFrame(dt);
            RunStarts();
            while (Time.NextFixedStep())
            {
                RunMessage("FixedUpdate");
                FixedStep?.Invoke();
                ResumeCoroutines(Phase.Fixed);
            }
            Time.EndFixedSteps();
            RunStarts();
            BeforeUpdate?.Invoke();
            RunMessage("Update");
            ResumeCoroutines(Phase.Update);
            RunInvokes();
            AfterUpdate?.Invoke();
            RunMessage("LateUpdate");
            foreach (Camera cam in Camera.allCameras)
                foreach (Component c in cam.gameObject.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Call(mb, "OnPreRender");
            Render?.Invoke();
            ResumeCoroutines(Phase.EndOfFrame);
            // Pending destroys run only after LateUpdate, OnPreRender, Render and the end-of-frame
            // coroutines. A zero-delay Destroy therefore still leaves the object in place while
            // the frame is rendered, whereas Unity finishes destruction before rendering.
            ProcessDestroys();
            Input.EndFrame();
            PlayerPrefs.Flush();
            if (s_PendingScene.HasValue) LoadSceneNow(s_PendingScene.Value);
        }

        /// <summary>Runs frames for the given game seconds.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0f; t < seconds - 1e-4f && !QuitRequested; t += FrameStep) Frame();
        }

        /// <summary>The app goes to the background (true) or returns (false): OnApplicationPause and OnApplicationFocus.</summary>
        public static void Pause(bool paused)
        {
            foreach (Behaviour b in Behaviours().ToArray())
                if (b.isActiveAndEnabled)
                {
                    Message(b, "OnApplicationFocus", !paused);
                    Message(b, "OnApplicationPause", paused);
                }
            Paused?.Invoke(paused);
        }

        /// <summary>Ends the run: OnApplicationQuit, then PlayerPrefs are written.</summary>
        public static void Quit()
        {
            // Scripts get only OnApplicationQuit here, and their objects stay alive. Unity goes on
            // to tear the objects down, so OnDisable and OnDestroy also run on quit.
            foreach (Behaviour b in Behaviours().ToArray())
                if (b.isActiveAndEnabled) Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        /// <summary>Clears every object, coroutine, clock and input state, and reloads PlayerPrefs (a fresh start).</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray()) { go.m_Destroyed = true; foreach (Component c in go.m_Components) c.m_Destroyed = true; }
            s_Objects.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Destroys.Clear();
            s_PendingScene = null; s_Suspend = 0; QuitRequested = false;
            Time.Reset(); Input.Reset(); Random.Reset(); PlayerPrefs.Load(); Resources.Reset();
            SceneManagement.SceneManager.Reset();
            Resetting?.Invoke();
        }
    }
}
