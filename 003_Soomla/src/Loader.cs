/*
 * Loads a scene in the background behind a progress bar, starting once the animator leaves the
 * named animation. Scene activation is held back until the progress bar reports that it is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loader : MonoBehaviour
{
    public Scenes sceneToLoad = Scenes.Game;

    public GameObject progressBarHolder;
    public ProgressBar progressBar;

    private AsyncOperation asyncOperation;
    private float progressValue;

    public string animName = "owl_full_4";
    public Animator animator;
    private float timer;

    void Awake()
    {
        // The bar starts hidden at 0 until Update calls ShowLoader.
        progressBar.Update();

        progressBar.Value = progressValue;
        progressBarHolder.gameObject.SetActive(false);
    }

    private void ShowLoader()
    {
        progressBarHolder.gameObject.SetActive(true);
        progressBar.Value = progressValue;

        progressBar.OnChange(OnProgressBarChange);
        progressBar.OnDone(OnProgressBarDone);

        StartCoroutine(LoadMap());
    }

    void OnProgressBarChange(float val)
    {
    }

    void OnProgressBarDone()
    {
        asyncOperation.allowSceneActivation = true;
    }

    public IEnumerator LoadMap()
    {
        yield return null;

        asyncOperation = SceneManager.LoadSceneAsync((int)sceneToLoad);
        asyncOperation.allowSceneActivation = false;

        while (!asyncOperation.isDone)
        {
            // Unity's progress stops at 0.9 while activation is disallowed, so dividing by 0.9
            // maps it to the range 0 to 1. For example, 0.45 becomes 0.5.
            progressValue = Mathf.Clamp01(asyncOperation.progress / 0.9f);

            if (asyncOperation.progress < 0.9f)
            {
                // While the load is under way, Update's lerp factor is only one frame's time, so
                // the bar eases along. Once loading reaches 0.9 the timer keeps growing and the
                // bar reaches full within about a second.
                timer = 0;
            }

            if (asyncOperation.progress >= 0.9f)
            {
                progressValue = 1f;
            }

            yield return null;
        }
    }

    public void Update()
    {
        if (animator != null)
        {
            // Without an animator this check never runs and loading never starts. The active check
            // stops ShowLoader from running twice.
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName(animName) && !progressBarHolder.gameObject.active)
                ShowLoader();
        }

        if (asyncOperation != null)
        {
            timer += Time.deltaTime;
            progressBar.Value = Mathf.Lerp(progressBar.Value, progressValue, timer);
        }
    }
}
