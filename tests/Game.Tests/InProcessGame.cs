using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Build = Player.Scenes.Build;

namespace Game.Tests
{
    /// <summary>The Player's host in this process: booted with a fresh data folder and the shipped promote data, the Game scene loaded, logs captured.</summary>
    public sealed class InProcessGame : IDisposable
    {
        readonly string m_Data = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
        readonly StringWriter m_Log = new StringWriter();
        readonly TextWriter m_Console = Console.Out;

        /// <summary>Boots the Player's host; with <paramref name="promote"/> false the SDK has no promoted games.</summary>
        public InProcessGame(bool promote = true)
        {
            Directory.CreateDirectory(m_Data);
            Environment.SetEnvironmentVariable("PLAYER_DATA", m_Data);
            Environment.SetEnvironmentVariable("PLAYER_PROMOTE", promote ? Path.Combine(AppContext.BaseDirectory, "promote.json") : null);
            Console.SetOut(m_Log);
            global::Player.Program.Boot();
            Host.Run(3.2f);
        }

        public string Log => m_Log.ToString();

        /// <summary>The main camera, made when the scene has none.</summary>
        public static Camera MainCamera()
        {
            if (Camera.main != null) return Camera.main;
            GameObject go = Build.Make("Main Camera", null, typeof(Camera));
            go.tag = "MainCamera";
            return go.GetComponent<Camera>();
        }

        /// <summary>A canvas drawn by the main camera, in front, with a raycaster; an EventSystem when the scene has none.</summary>
        public static Canvas Canvas()
        {
            if (EventSystem.current == null) Build.Make("EventSystem", null, typeof(EventSystem));
            GameObject go = Build.Make("TestCanvas", null, typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
            var canvas = go.GetComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = MainCamera();
            canvas.sortingOrder = 100;
            Host.Frame();
            return canvas;
        }

        /// <summary>A UI object on the canvas at a canvas position and size.</summary>
        public static GameObject Ui(string name, Canvas canvas, Vector2 position, Vector2 size, params Type[] components)
        {
            GameObject go = Build.Make(name, canvas.transform, typeof(RectTransform));
            foreach (Type t in components) go.AddComponent(t);
            var rt = (RectTransform)go.transform;
            rt.anchoredPosition = position;
            rt.sizeDelta = size;
            return go;
        }

        /// <summary>Touches the middle of a UI object on screen and lets go.</summary>
        public static void Tap(GameObject go)
        {
            var corners = new Vector3[4];
            ((RectTransform)go.transform).GetWorldCorners(corners);
            Vector2 p = Camera.main.WorldToScreenPoint((corners[0] + corners[2]) * 0.5f);
            Input.FeedTouch(p, TouchPhase.Began); Host.Frame();
            Input.FeedTouch(p, TouchPhase.Ended); Host.Frame();
        }

        public void Dispose()
        {
            Console.SetOut(m_Console);
            Environment.SetEnvironmentVariable("PLAYER_PROMOTE", null);
            Environment.SetEnvironmentVariable("PLAYER_DATA", null);
            try { Directory.Delete(m_Data, true); } catch (IOException) { }
        }
    }
}
