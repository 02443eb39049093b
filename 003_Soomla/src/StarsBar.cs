/*
 * Animated star counter: Show and Hide scale it in and out, ChangeStars updates the count with a
 * bounce, and Flash pulses the bar's colour and size. isAnimationPlaying, set while show, hide or
 * flash run, makes Flash ignore overlapping calls; ChangeStars ignores the flag and cancels
 * running tweens instead.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StarsBar : MonoBehaviour
{
    [SerializeField]
    private Text starCountText;

    [SerializeField]
    private Image starsBar;

    [SerializeField]
    private Color flashColor;

    [SerializeField]
    private Button barButton;

    private bool isAnimationPlaying;

    public Button.ButtonClickedEvent OnBarClick => barButton.onClick;

    public bool Interactable
    {
        get => barButton.interactable;
        set => barButton.interactable = value;
    }

    public void Show(int _starsCount)
    {
        starCountText.text = _starsCount.ToString();
        transform.localScale = Vector3.zero;
        gameObject.SetActive(true);
        isAnimationPlaying = true;
        // The flag clears when the scale-in completes, so Flash is ignored until then.
        transform.LeanScale(Vector3.one, 0.5f).setOnComplete(() => isAnimationPlaying = false);
    }

    public void Flash()
    {
        if (!isAnimationPlaying)
        {
            isAnimationPlaying = true;
            StartCoroutine(FlashColor());
            starsBar.gameObject.LeanScale(Vector3.one * 1.2f, 0.25f).setLoopPingPong(2);
        }
    }

    public void Hide()
    {
        isAnimationPlaying = true;
        // The object is deactivated only after the shrink completes.
        transform.LeanScale(Vector3.zero, 0.5f).setOnComplete(() => { isAnimationPlaying = false; gameObject.SetActive(false); });
    }

    public LTDescr ChangeStars(int _starsCount)
    {
        // Passing true runs pending completion callbacks, so an interrupted Show or Hide still
        // clears the flag (and Hide still deactivates).
        gameObject.LeanCancel(true);
        transform.localScale = Vector3.one;
        starCountText.text = _starsCount.ToString();
        // The descriptor is returned so callers can chain onto the bounce.
        return gameObject.LeanScale(new Vector3(1.2f, 1.2f, 1.2f), 0.25f).setLoopPingPong(1);
    }

    private IEnumerator FlashColor()
    {
        var _orgColor = starsBar.color;

        // Two 0.5s cycles: the first half of each moves toward flashColor, the second back. Lerp
        // by deltaTime*4 only approaches its target, so the colour is reset after each cycle.
        for (var i = 0; i < 2; i++)
        {
            var _time = 0.5f;
            var _halfTime = _time / 2;
            while (_time > 0)
            {
                if (_time > _halfTime)
                    starsBar.color = Color.Lerp(starsBar.color, flashColor, Time.deltaTime * 4);
                else
                    starsBar.color = Color.Lerp(starsBar.color, _orgColor, Time.deltaTime * 4);

                yield return null;
                _time -= Time.deltaTime;
            }

            starsBar.color = _orgColor;
        }
        // Cleared only after both cycles, letting the next Flash run.
        isAnimationPlaying = false;
    }
}
