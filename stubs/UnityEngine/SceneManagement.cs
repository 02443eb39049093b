// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes registered by the host by index and name.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, (string name, Action build)> s_Registry = new Dictionary<int, (string, Action)>();
        static Scene s_Active;
        static AsyncOperation s_Pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Host side: the builder that creates a scene's objects when it loads.</summary>
        public static void Register(int buildIndex, string name, Action build) => s_Registry[buildIndex] = (name, build);

        public static Scene GetActiveScene() => s_Active;

        static int IndexOf(string sceneName)
        {
            foreach (var e in s_Registry)
                if (e.Value.name == sceneName) return e.Key;
            throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
        }

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(string sceneName) => LoadScene(IndexOf(sceneName), LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(IndexOf(sceneName), mode);

        /// <summary>
        /// The mode is ignored, so an Additive load replaces the scene like Single, whereas Unity
        /// keeps the scenes already loaded.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (!s_Registry.ContainsKey(sceneBuildIndex)) throw new ArgumentException("Scene with build index " + sceneBuildIndex + " couldn't be loaded");
            Host.RequestScene(sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(IndexOf(sceneName));

        /// <summary>Loads over the next frames: progress reaches 0.9, then the scene activates once allowed.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            s_Pending = op;
            Host.AfterUpdate += Step;
            void Step()
            {
                // Progress rises by a fixed 0.3 each frame instead of following real loading as in
                // Unity.
                if (op.progress < 0.9f) { op.progress = Mathf.Min(0.9f, op.progress + 0.3f); return; }
                if (!op.allowSceneActivation) return;
                Host.AfterUpdate -= Step;
                if (s_Pending == op) LoadScene(sceneBuildIndex);
            }
            sceneLoaded += Done;
            void Done(Scene s, LoadSceneMode m) { sceneLoaded -= Done; if (s.buildIndex == sceneBuildIndex) op.Complete(); }
            return op;
        }

        internal static Action Activate(int index)
        {
            var entry = s_Registry[index];
            s_Active = new Scene { buildIndex = index, name = entry.name };
            return entry.build;
        }

        internal static void RaiseLoaded() => sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single);

        internal static void Reset() { s_Active = default; s_Pending = null; sceneLoaded = null; }
    }
}
