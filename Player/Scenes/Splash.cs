// Scene 0 (CalneNor): the splash that starts the SDK and loads the Game scene.
using CalneNor;
using UnityEngine;
using WJCommon;

namespace Player.Scenes
{
    public static partial class Build
    {
        static void Splash()
        {
            var app = Make("ApplicationScene", null, typeof(ApplicationScene), typeof(AudioSource), typeof(AudioListener), typeof(WJSound2D));
            app.GetComponent<ApplicationScene>().titleSound = Clip("title", 2f);
            Make("CalneNor", null, typeof(CalneNor.CalneNor));
            Make("Canvas", null, typeof(RectTransform), typeof(LaunchSceneScript));
        }
    }
}
