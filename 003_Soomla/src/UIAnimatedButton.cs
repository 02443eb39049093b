/*
 * Gives a UI element a press animation driven by a named AnimationCurve. Holding it plays the
 * curve forward and releasing plays it back, and the result is added to localScale as an offset.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Names the curves that AnimationCurvesPrefab.GetCurveByType looks up.
/// </summary>
public enum AnimationCurves
{
    EaseInOutElastic,
    EaseOutElastic,
    EaseOutBounce,
    EaseInOutBounce,
    EaseInOutBack,
    EaseInOutCirc,
    EaseOutBack,
    EaseOutCirc,
    EaseInOutQuad,
    EaseInOutCubic,
    EaseOutBounceSmall,
    EaseOutCirc2,
    EaseOutBack2,
    BouncingCursor,
}

public class UIAnimatedButton : MonoBehaviour
{
    public float animationSpeed = 2f;
    public float amplitude = 1f;
    [HideInInspector]
    public bool clicked = false;
    public GameObject curvesPrefab;
    public AnimationCurves curve;
    public AnimationCurve selectedCurve;

    private float animationTime;
    private float lastScale;
    private float scaleVelocity;
    private float scale;

    private void Awake()
    {
        selectedCurve = curvesPrefab.GetComponent<AnimationCurvesPrefab>().GetCurveByType(curve);
    }

    private void LateUpdate()
    {
        // animationTime moves toward 1 while pressed and toward 0 when released; at animationSpeed
        // 2 either way takes half a second.
        if (clicked)
            animationTime += (Time.deltaTime * animationSpeed);
        else
            animationTime -= (Time.deltaTime * animationSpeed);

        animationTime = Mathf.Clamp01(animationTime);

        float evaluation = 0f;
        // On release the curve is flipped as 1 - f(1 - t), so the value still runs from 1 at t = 1
        // down to 0 at t = 0, with the curve's shape mirrored.
        if (clicked)
            evaluation = selectedCurve.Evaluate(animationTime);
        else
            evaluation = (1f - selectedCurve.Evaluate(1f - animationTime));
        // Subtracting last frame's offset before adding the new one keeps other changes to the
        // scale intact.
        transform.localScale -= Vector3.one * lastScale;

        float targetScale = evaluation * amplitude;
        scale = Mathf.SmoothDamp(scale, targetScale, ref scaleVelocity, 0.02f);

        transform.localScale += Vector3.one * scale;

        lastScale = scale;
    }
}
