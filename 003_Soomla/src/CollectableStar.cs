/*
 * Star pickup that idles with looping glow tweens and a periodic wiggle once EnableAnimations
 * runs; its first touch plays a sound and effect, stops the idle motion, fades the glow and raises
 * OnTouched.
 */
using UnityEngine;

public class CollectableStar : MonoBehaviour, ITouchable {

    [SerializeField] private GameObject fxPrefab;
    [SerializeField] private SpriteRenderer glow;
    [SerializeField] private TrailRenderer trail;

    /// <summary>
    /// Cleared on the first touch, so later touches do nothing.
    /// </summary>
    private bool isInteractable = true;

    public System.Action OnTouched { get; set; }

    public void OnTouch(TouchInfo _touch) {
        if(isInteractable) {
            trail.gameObject.SetActive(true);
            isInteractable = false;
            SoundController.instance.PlaySound(Sounds.AnimalEggAppear, 1f);
            Instantiate(fxPrefab, transform);
            // Cancelling tweens on this object also stops the repeating wiggle scheduled in
            // EnableAnimations, and cancelling the glow stops its ping-pong loops before the fade
            // starts.
            LeanTween.cancel(gameObject);
            LeanTween.cancel(glow.gameObject);
            LeanTween.alpha(glow.gameObject, 0, 0.5f);
            OnTouched?.Invoke();
        } 
    }

    public void EnableAnimations() {
        trail.gameObject.SetActive(false);
        LeanTween.alpha(glow.gameObject, 0, 1).setLoopPingPong();
        LeanTween.rotateZ(glow.gameObject, 45, 3).setLoopPingPong();
        LeanTween.scale(glow.gameObject, new Vector3(0.8f, 0.8f, 0.8f), 2.5f).setLoopPingPong();
        Instantiate(fxPrefab, transform.parent);
        LeanTween.cancel(gameObject);
        // Repeats forever every 10 seconds after a random first delay of 0 to 10 seconds, so stars
        // don't wiggle in step; each run spawns an effect and swings to 45, to -45 and back, then
        // to 0.
        LeanTween.delayedCall(gameObject, 10.0f,
        () => {
            Instantiate(fxPrefab, transform.parent);
            LeanTween.rotateZ(gameObject, 45, 0.25f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => {
                LeanTween.rotateZ(gameObject, -45, 0.5f).setLoopPingPong(1).setEase(LeanTweenType.easeInOutBounce).setOnComplete(() =>{
                    LeanTween.rotateZ(gameObject, 0, 0.25f).setEase(LeanTweenType.easeOutCubic);
                });
            });
        }).
        setRepeat(-1).setDelay(Random.value * 10.0f);
    }
}
