// Stand-in for the publisher's ad/platform SDK: the splash helpers and enums of its WJCommon namespace.
using UnityEngine;

namespace WJCommon
{
    public enum TORVILOR_NATIVE_ANDROID_VERSION { LNAV_1 = 1, LNAV_2 = 2 }

    public enum WJCallActionEnum { WJCallAction_InitializeServices = 1 }

    /// <summary>Plays short 2D effects on the AudioSource beside it.</summary>
    public class WJSound2D : MonoBehaviour
    {
        public static void PlayEffect(AudioClip clip)
        {
            var sound = FindObjectOfType<WJSound2D>();
            if (clip != null && sound) sound.GetComponent<AudioSource>()?.PlayOneShot(clip);
        }
    }

    /// <summary>The splash screen's progress bar.</summary>
    public class LaunchSceneScript : MonoBehaviour
    {
        public float progress;

        public void ProgressTo(float value)
        {
            progress = value;
            Debug.Log("splash progress " + value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
