// The Player's scene builders: only the objects and values the scripts use, with blank art.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player.Scenes
{
    public static partial class Build
    {
        /// <summary>Every scene of Scenes.cs, by build index and name, and the Resources prefabs the code loads.</summary>
        public static void RegisterAll()
        {
            SceneManager.Register((int)global::Scenes.CalneNor, nameof(global::Scenes.CalneNor), Splash);
            foreach (global::Scenes s in Enum.GetValues<global::Scenes>())
                if (s != global::Scenes.CalneNor) SceneManager.Register((int)s, s.ToString(), s == global::Scenes.Game ? Game : null);
            RegisterModulePanels();
            RegisterPromotion();
            RegisterJumper();
            RegisterDrawing();
            RegisterBasketball();
            RegisterPostcard();
        }

        /// <summary>Scenes 2 and 6: the jumper and its portal run.</summary>
        static partial void RegisterJumper();

        /// <summary>Scene 3: drawing.</summary>
        static partial void RegisterDrawing();

        /// <summary>Scene 4: basketball.</summary>
        static partial void RegisterBasketball();

        /// <summary>Scene 5: hat decorating.</summary>
        static partial void RegisterPostcard();

        /// <summary>Resources prefabs of the 001_MoreGame panels.</summary>
        static partial void RegisterModulePanels();

        /// <summary>Resources assets of the more-games promotion and the 002_part modules.</summary>
        static partial void RegisterPromotion();

        /// <summary>A GameObject with components, under a parent (null: a root of the scene).</summary>
        public static GameObject Make(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static AudioClip Clip(string name, float seconds = 1f) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
    }
}
