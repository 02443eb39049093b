/*
 * Runs the launch scene. On awake it turns off multi-touch, configures the WJUtils services and
 * plays the title clip, then starts a coroutine that steps a progress bar to full and loads the
 * "Game" scene, never sooner than SPLASH_WAIT_TIME seconds after it began. Separately, pause and
 * resume are timed so that coming back after a long absence shows a resume ad through Common.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WJCommon;

public class ApplicationScene : WJApplication
{
    private const string FIRST_SCENE_NAME = "Game";
    private const float SPLASH_WAIT_TIME = 3f;

    public AudioClip titleSound;

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();
        Input.multiTouchEnabled = false;

        Initialize();
        WJSound2D.PlayEffect(titleSound);

        // The coroutine is started by its name as a string, so renaming InitPress without updating
        // this text fails only at run time.
        StartCoroutine("InitPress");
    }

    /// <summary>
    /// Set when the app is paused and compared on resume; until the first pause it holds the
    /// object's creation time.
    /// </summary>
    private System.DateTime mEnterBackgroundTime = System.DateTime.Now;
    private bool mIsPlayed = false;

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            mEnterBackgroundTime = System.DateTime.Now;
            mIsPlayed = false;
        }
        else
        {
            // Only absences longer than 90 seconds count: 120 s in the background shows the resume
            // ad, 60 s does not.
            if ((System.DateTime.Now - mEnterBackgroundTime).TotalSeconds > 90.0)
            {
                mIsPlayed = true;
                Common.ShowChartBoostResume();
            }
        }
    }

    private void OnApplicationFocus(bool focus)
    {
    }

    void Initialize()
    {
        WJUtils.Start("YOUR_APP_ID", "YOUR_APP_SECRET");
        WJUtils.SetTorvilorNativeAndroidVersion((int)TORVILOR_NATIVE_ANDROID_VERSION.LNAV_2);

        if (WJUtils.IsUseNewAndroidAdRule())
        {
            if (WJUtils.GetChannelName() != "HUAWEI")
            {
                if (WJUtils.IsNetworkAvailable())
                {
                    WJUtils.SetIapDisabled(false);
                    WJUtils.SetAdsRemoved(false);
                }
                else
                {
                    WJUtils.SetIapDisabled(false);
                    WJUtils.SetAdsRemoved(false);
                }
            }
        }

        // Looked up by name; DestroyImmediate removes it within this same frame when it exists.
        GameObject fpsCounter = GameObject.Find("FPS Counter");
        if (fpsCounter)
        {
            DestroyImmediate(fpsCounter);
        }

        WJUtils.CallAction_Void((int)WJCallActionEnum.WJCallAction_InitializeServices, "");       
    }

    IEnumerator InitPress()
    {
        float startTime = Time.time;

        var launchScript = GameObject.Find("Canvas").GetComponent<LaunchSceneScript>();
        launchScript.ProgressTo(0.01f);

        yield return new WaitForSeconds(0.1f);
        launchScript.ProgressTo(0.1f);

        yield return new WaitForSeconds(0.2f);
        launchScript.ProgressTo(0.2f);

        yield return new WaitForSeconds(0.75f);
        launchScript.ProgressTo(0.75f);

        yield return new WaitForSeconds(1f);
        launchScript.ProgressTo(0.9f);

        yield return new WaitForSeconds(0.5f);
        launchScript.ProgressTo(1f);

        // The fixed steps above wait 2.55 s in total, so this usually leaves about 0.45 s. If slow
        // frames pushed the elapsed time past 3 s, waitTime is zero or negative and the scene
        // loads at once.
        float waitTime = SPLASH_WAIT_TIME - (Time.time - startTime);
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }

        LoadFirstScene();
    }

    void LoadFirstScene()
    {
        Destroy(gameObject.GetComponent<WJSound2D>());
        Destroy(gameObject.GetComponent<AudioSource>());
        Destroy(gameObject.GetComponent<AudioListener>());

        UnityEngine.SceneManagement.SceneManager.LoadScene(FIRST_SCENE_NAME);
    }
}
