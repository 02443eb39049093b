// The Player: the host program that Unity would be. It registers the scenes of Scenes.cs, loads scene 0, runs
// frames at a fixed step and reads typed commands from standard input (see README.md).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Player
{
    public static class Program
    {
        /// <summary>
        /// Numbers in commands and output use '.' whatever the machine's locale is.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static void Main()
        {
            Boot();
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null) Execute(line);
            // Reaching the end of input without a quit command still shuts the host down.
            if (!Host.QuitRequested) Host.Quit();
        }

        /// <summary>Registers the scenes by index and name and loads scene 0.</summary>
        public static void Boot()
        {
            Host.Reset();
            Scenes.Build.RegisterAll();
            SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene " + scene.buildIndex + " " + scene.name + " loaded");
            Host.LoadSceneNow(0);
        }

        public static void Execute(string line)
        {
            // A null separator splits on any whitespace, and empty entries are dropped, so
            // repeated spaces do not matter.
            string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with '#' are skipped without being echoed.
            if (a.Length == 0 || a[0].StartsWith("#")) return;
            Console.WriteLine("> " + line.Trim());
            try
            {
                switch (a[0])
                {
                    case "wait": Host.Run(float.Parse(a[1], Inv)); break;
                    case "tap": Tap(Point(a, 1, out _)); break;
                    case "drag":
                        // Point reports where the next argument starts, because a coordinate pair
                        // takes two tokens and a name takes one. For "drag 10 20 Ball 1.2", from
                        // is (10,20), Ball starts at index 3, and 1.2 at index 4 is the duration.
                        Vector2 from = Point(a, 1, out int next), to = Point(a, next, out next);
                        Drag(from, to, a.Length > next ? float.Parse(a[next], Inv) : 0.5f);
                        break;
                    // The text is the remaining tokens joined by single spaces, so runs of spaces
                    // collapse.
                    case "type": TypeText(a[1], string.Join(" ", a.Skip(2))); break;
                    case "key":
                        var key = Enum.Parse<KeyCode>(a[1], true);
                        // The press and the release each get their own frame, so code polling the
                        // key sees both.
                        Input.FeedKey(key, true); Host.Frame();
                        Input.FeedKey(key, false); Host.Frame();
                        break;
                    case "pause": Host.Pause(true); break;
                    case "resume": Host.Pause(false); Host.Frame(); break;
                    case "dump": Console.Write(a.Length > 1 ? DumpObject(string.Join(" ", a.Skip(1))) : DumpScene()); break;
                    case "prefs":
                        foreach (var p in PlayerPrefs.All()) Console.WriteLine(p.Key + " = " + Convert.ToString(p.Value, Inv));
                        break;
                    case "quit": Host.Quit(); break;
                    default: Console.WriteLine("unknown command: " + a[0]); break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is InvalidOperationException)
            {
                Console.WriteLine("bad command: " + e.Message);
            }
        }

        /// <summary>A screen point: "X Y", or the name of an active object (its rect for UI, its camera projection otherwise).</summary>
        static Vector2 Point(string[] a, int i, out int next)
        {
            // A numeric token starts an "X Y" pair; anything else is taken as an object name.
            if (float.TryParse(a[i], NumberStyles.Float, Inv, out float x))
            {
                next = i + 2;
                return new Vector2(x, float.Parse(a[i + 1], Inv));
            }
            next = i + 1;
            GameObject go = Named(a[i]) ?? throw new ArgumentException("no active object named " + a[i]);
            if (go.transform is RectTransform rt)
            {
                var corners = new Vector3[4];
                rt.GetWorldCorners(corners);
                // The midpoint of the bottom-left and top-right corners is the rect's centre.
                return (corners[0] + corners[2]) * 0.5f;
            }
            Camera cam = Camera.main ?? throw new InvalidOperationException("no main camera");
            return cam.WorldToScreenPoint(go.transform.position);
        }

        /// <summary>The active object of that name; "NAME#N" the N-th of them in hierarchy order.</summary>
        static GameObject Named(string name)
        {
            int hash = name.LastIndexOf('#');
            // Without a numeric suffix after '#', the whole string, '#' included, is looked up as
            // a plain name.
            if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out int n)) return GameObject.Find(name);
            string bare = name.Substring(0, hash);
            // "Star#2" gives the second match named Star. N beyond the matches, or N of 0, gives
            // null.
            return Object.FindObjectsOfType<GameObject>().Where(g => g.name == bare).ElementAtOrDefault(n - 1);
        }

        static void Tap(Vector2 p)
        {
            // Began and Ended are fed in separate frames, so a touch handler sees both phases.
            Input.FeedTouch(p, TouchPhase.Began); Host.Frame();
            Input.FeedTouch(p, TouchPhase.Ended); Host.Frame();
        }

        /// <summary>Sets the text of an active object's InputField, as typing it would, and runs a frame.</summary>
        static void TypeText(string name, string text)
        {
            InputField field = GameObject.Find(name)?.GetComponent<InputField>();
            if (field == null) throw new ArgumentException("no active input field named " + name);
            field.text = text;
            Host.Frame();
        }

        static void Drag(Vector2 from, Vector2 to, float seconds)
        {
            // At least one Moved step, so a very short drag still moves. With a 0.02 s frame step,
            // 0.5 s gives 25 Moved frames, the last at the end point, between the Began and Ended
            // frames.
            int steps = Math.Max(1, (int)(seconds / Host.FrameStep));
            Input.FeedTouch(from, TouchPhase.Began); Host.Frame();
            for (int i = 1; i <= steps; i++) { Input.FeedTouch(Vector2.Lerp(from, to, (float)i / steps), TouchPhase.Moved); Host.Frame(); }
            Input.FeedTouch(to, TouchPhase.Ended); Host.Frame();
        }

        static string DumpScene()
        {
            Scene s = SceneManager.GetActiveScene();
            var w = new StringWriter();
            w.WriteLine("scene " + s.buildIndex + " " + s.name);
            // Starts from the root objects only; DumpTree walks down from each.
            foreach (GameObject root in Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null)) DumpTree(root.transform, 1, w);
            return w.ToString();
        }

        static void DumpTree(Transform t, int depth, TextWriter w)
        {
            // An object switched off hides its whole subtree from the dump.
            if (!t.gameObject.activeSelf) return;
            var parts = t.gameObject.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name + Text(c));
            w.WriteLine(new string(' ', depth * 2) + t.name + " [" + string.Join(", ", parts) + "]");
            foreach (Transform c in t) DumpTree(c, depth + 1, w);
        }

        /// <summary>The text a UI component shows, if it has one; the clip an AudioSource sounds.</summary>
        static string Text(Component c)
            => c is AudioSource a ? (a.sounding != null ? " \"" + a.sounding.name + "\"" : "")
             : c.GetType().GetProperty("text", BindingFlags.Public | BindingFlags.Instance)?.GetValue(c) is string s ? " \"" + s + "\"" : "";

        static string DumpObject(string name)
        {
            // Falls back to an exact name match that also covers inactive objects, so dump still
            // finds hidden ones.
            GameObject go = Named(name) ?? Object.FindObjectsOfType<GameObject>(true).FirstOrDefault(g => g.name == name);
            if (go == null) return "no object named " + name + "\n";
            var w = new StringWriter();
            Transform t = go.transform;
            w.WriteLine(go.name + " active=" + go.activeInHierarchy + " tag=" + go.tag + " position=" + t.position + " scale=" + t.localScale + " rotation=" + t.eulerAngles);
            foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform)))
            {
                w.WriteLine("  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : ""));
                // Prints each serialized field Host reports for the component's type.
                foreach (FieldInfo f in Host.SerializedFields(c.GetType()))
                    w.WriteLine("    " + f.Name + " = " + Show(f.GetValue(c)));
                if (c is Spine.Unity.SkeletonAnimation s && s.valid) w.WriteLine("    " + Skeleton(s));
            }
            return w.ToString();
        }

        /// <summary>A built skeleton's data, skin, playing tracks, shown attachments and facing (scaleX -1: turned right).</summary>
        static string Skeleton(Spine.Unity.SkeletonAnimation s)
            => "skeleton = " + s.Skeleton.Data.Name + " skin=" + s.Skeleton.Skin + " tracks=[" +
               string.Join(", ", Enumerable.Range(0, 16).Select(s.AnimationState.GetCurrent).Where(e => e != null).Select(e => e.TrackIndex + ":" + e.Animation.Name)) +
               "] attachments=[" + string.Join(", ", s.Skeleton.Slots.Where(x => x.Attachment != null).Select(x => x.Data.Name + ":" + x.Attachment.Name)) + "] scaleX=" + s.Skeleton.ScaleX.ToString(Inv);

        /// <summary>
        /// Appends the exposed parameter only when the mixer can read it.
        /// </summary>
        static string Mixer(UnityEngine.Audio.AudioMixer m, string name) => m.GetFloat(name, out float v) ? " " + name + "=" + v.ToString(Inv) : "";

        /// <summary>
        /// Case order matters here. A mixer is also an Object and a string is also enumerable, so
        /// each is matched before the broader case. A destroyed Object tests false and prints null.
        /// Collections print at most 20 items, each shown recursively.
        /// </summary>
        static string Show(object v) => v switch
        {
            null => "null",
            UnityEngine.Audio.AudioMixer m => m.name + Mixer(m, "MusicVolume") + Mixer(m, "SFXVolume"),
            Object o => o ? o.name : "null",
            string s => "\"" + s + "\"",
            IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Take(20).Select(Show)) + "]",
            IFormattable f => f.ToString(null, Inv),
            _ => v.ToString(),
        };
    }
}
