/*
 * Egg shown on the map while stars remain: it displays a star count, plays appear and spawn
 * effects on request, and reports touches through OnTouched. A thought bubble shows on touch and
 * at random intervals. hideTimer holds the running hide coroutine and acts as a lock, so a bubble
 * that is already showing gets no second show or timer.
 */
using System;
using System.Collections;
using UnityEngine;

public class LockedEggController : MonoBehaviour, ITouchable
{
    [SerializeField] private TMPro.TMP_Text starsLabel;
    [SerializeField] private MindBubble mindBubble;
    [SerializeField] private GameObject appearFx;
    [SerializeField] private GameObject spawnStarsFx;

    private Coroutine hideTimer;
    public Action OnTouched { get; set; }

    private void Start()
    {
        StartCoroutine(ShowRandomTimeBubble());
        mindBubble.SetParrentTouchable(this);
    }

    public void ShowSpawnStarsEffects()
    {
        spawnStarsFx.SetActive(true);
    }

    public void ShowAppearEffects()
    {
        appearFx.SetActive(true);
        SoundController.instance.PlaySound(Sounds.AnimalEggAppear);
    }

    public void SetStars(int _starsCount)
    {
        starsLabel.text = _starsCount.ToString();
    }

    /// <summary>
    /// OnTouched is raised before the bubble attempt; with no subscriber only the bubble shows.
    /// </summary>
    public void OnTouch(TouchInfo _touch)
    {
        OnTouched?.Invoke();
        TryShowBubble();
    }

    private void TryShowBubble()
    {
        if (hideTimer == null)
        {
            mindBubble.Show(0);
            hideTimer = StartCoroutine(WaitAndHideBubble());
        }
    }

    private IEnumerator ShowRandomTimeBubble()
    {
        while (gameObject.activeSelf)
        {
            // The float Range gives a pause between 4 and 12 seconds before each bubble attempt.
            var waitTime = UnityEngine.Random.Range(4f, 12f);
            yield return new WaitForSeconds(waitTime);
            TryShowBubble();
        }
    }

    private IEnumerator WaitAndHideBubble()
    {
        // The bubble stays up for 2 s; clearing hideTimer afterwards lets the next touch or timer
        // show it again.
        yield return new WaitForSeconds(2f);
        mindBubble.Hide();
        hideTimer = null;
    }
}
