/*
 * Animates a GameObject's localScale in one of several modes selected by lerpState. The modes are
 * a ping-pong pulse between startScale and endScale (Lerp), the same pulse with a randomly varied
 * peak each pass (RandomScale), a smoothed move to a fixed end scale (CustomScale), and an
 * AnimationCurve played once or looped (ScaleToCurve, LoopToCurve). Awake and OnEnable prepare the
 * scales and curve state for the selected mode, and Update advances the active mode each frame.
 * The Start* methods switch modes at runtime, and EndLerp parks the component in Neutral, where
 * Update does nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class LerpScale : MonoBehaviour
{
    Vector3 startScale = new Vector3(1, 1, 1);
    Vector3 endScale;
    public float scaleIncrease = 0.05f;
    public int lerpCount = 1;
    public float pulsateSpeed = 5.0f;

    float defaultTimer = -0.01f;
    float lerpDuration = 1f;
    float lerpTimer;
    int lerpCounter = 0;
    const int pingPong = 2;

    public LerpState lerpState;
    public float delayTime;
    float delayTimer;

    public float animationSpeed = 2f;
    public float amplitude = 1f;
    bool isComplete = false;
    [Header("AnimationCurve variables for LerpState Scale To Curve")]
    public UnityEvent onComplete;
    public GameObject animationCurvePrefab;
    public AnimationCurves curve;
    public AnimationCurve selectedCurve;

    private float animationTime;
    private float lastScale;
    private float scaleVelocity;
    private float scale;

    public float customSpeed = 0;
    private Vector3 velocity;

    public Vector3 customStartScale;
    public Vector3 customEndScale;

    /// <summary>
    /// Captures the scale set in the scene as startScale and derives endScale by adding
    /// scaleIncrease on every axis, so a (1, 1, 1) object with the default 0.05 pulses up to (1.05,
    /// 1.05, 1.05). The mode branches below may override both values.
    /// </summary>
    private void Awake()
    {
        startScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
        endScale = new Vector3(startScale.x + scaleIncrease, startScale.y + scaleIncrease, startScale.z + scaleIncrease);

        if (lerpState == LerpState.CustomScale)
        {
            startScale = customStartScale;
            endScale = customEndScale;
            transform.localScale = startScale;
        }


        // The curve mode starts from zero scale and builds the whole size from the curve, so the
        // object grows out of nothing. animationCurvePrefab must carry an AnimationCurvesPrefab,
        // or the lookup throws.
        if (lerpState == LerpState.ScaleToCurve)
        {
            selectedCurve = animationCurvePrefab.GetComponent<AnimationCurvesPrefab>().GetCurveByType(curve);
            startScale = Vector3.zero;
            transform.localScale = startScale;

            animationTime = 0;
            lastScale = 0f;
            scaleVelocity = 0f;
            scale = 0f;

            delayTimer = 0f;
            isComplete = false;
        }
        else if (lerpState == LerpState.LoopToCurve)
        {
            // Unlike ScaleToCurve, the transform is not zeroed here, so the looping curve offset
            // is added on top of the existing scale.
            selectedCurve = animationCurvePrefab.GetComponent<AnimationCurvesPrefab>().GetCurveByType(curve);
            startScale = transform.localScale;

            animationTime = 0;
            lastScale = 0f;
            scaleVelocity = 0f;
            scale = 0f;

            delayTimer = 0f;
        }
    }

    /// <summary>
    /// Repeats the mode setup from Awake on every enable, so a re-enabled object replays its curve
    /// or custom scale from the start.
    /// </summary>
    private void OnEnable()
    {
        if (lerpState == LerpState.CustomScale)
        {
            startScale = customStartScale;
            endScale = customEndScale;
            transform.localScale = startScale;
        }


        if (lerpState == LerpState.ScaleToCurve)
        {
            selectedCurve = animationCurvePrefab.GetComponent<AnimationCurvesPrefab>().GetCurveByType(curve);
            startScale = Vector3.zero;
            transform.localScale = startScale;

            animationTime = 0;
            lastScale = 0f;
            scaleVelocity = 0f;
            scale = 0f;

            delayTimer = 0f;
            isComplete = false;
        }
        else if (lerpState == LerpState.LoopToCurve)
        {
            selectedCurve = animationCurvePrefab.GetComponent<AnimationCurvesPrefab>().GetCurveByType(curve);

            animationTime = 0;
            lastScale = 0f;
            scaleVelocity = 0f;
            scale = 0f;

            delayTimer = 0f;
        }
    }

    /// <summary>
    /// Disabling always snaps the scale back to (1, 1, 1), whatever the mode or the scale captured
    /// in Awake.
    /// </summary>
    private void OnDisable()
    {
        transform.localScale = new Vector3(1f, 1f, 1f);
    }

    void Start()
    {

    }

    public void StartCustomlerp(Vector3 _start, Vector3 _end, float _delay)
    {
        delayTime = _delay;
        startScale = _start;
        endScale = _end;
        lerpState = LerpState.CustomScale;
    }

    /// <summary>
    /// Rebuilds endScale from the current startScale plus _scaleIncrease. Starting from a zero
    /// counter, the defaults make Lerp pulse twice at speed 5 and then stop.
    /// </summary>
    public void StartCustomLerp(LerpState _lerpState = LerpState.Lerp, float _pulsateSpeed = 5.0f, int _pulsateCount = 2, float _scaleIncrease = 0.05f , float _delay = 0f)
    {
        lerpState = _lerpState;
        pulsateSpeed = _pulsateSpeed;
        lerpCount = _pulsateCount;
        scaleIncrease = _scaleIncrease;
        endScale = new Vector3(startScale.x + scaleIncrease, startScale.y + scaleIncrease, startScale.z + scaleIncrease);
        delayTime = _delay;
        delayTimer = 0;
    }

    public void StartLerp()
    {
        lerpTimer = defaultTimer;
        lerpState = LerpState.Lerp;
    }

    public void StartRandomScaleLerp()
    {
        lerpTimer = defaultTimer;
        lerpState = LerpState.RandomScale;
    }

    /// <summary>
    /// Zeroes the scale so the object stays invisible during the delay. The Delay branch in Update
    /// then hands over to RandomScale, which pulses outward from startScale.
    /// </summary>
    public void StartLerp(float _delay)
    {
        transform.localScale = Vector3.zero;
        delayTime = _delay;
        delayTimer = 0;
        lerpTimer = defaultTimer;
        lerpState = LerpState.Delay;
    }

    /// <summary>
    /// Leaves localScale wherever the last frame put it and resets only the state, the pass counter
    /// and the timer.
    /// </summary>
    public void EndLerp()
    {
        lerpState = LerpState.Neutral;
        lerpCounter = 0;
        lerpTimer = defaultTimer;
    }

    void Update()
    {
        switch (lerpState)
        {
            case LerpState.Neutral:
                {
                    return;
                }
            case LerpState.ScaleToCurve:
                {
                    delayTimer += Time.deltaTime;
                    if (delayTimer >= delayTime)
                    {
                        // At animationSpeed 2 the 0..1 curve plays in half a second, and the clamp
                        // holds the final curve value once it ends.
                        animationTime += Time.deltaTime * animationSpeed;

                        animationTime = Mathf.Clamp01(animationTime);

                        float evaluation = selectedCurve.Evaluate(animationTime);
                        // The curve adds an offset to the scale: last frame's offset is subtracted
                        // before the new one is added, so other changes to localScale are kept and
                        // offsets never pile up. With amplitude 1 and a curve ending at 1, a
                        // zeroed object settles near (1, 1, 1).
                        transform.localScale -= Vector3.one * lastScale;

                        float targetScale = evaluation * amplitude;
                        // A 0.02 s smoothing time makes the scale trail the curve slightly;
                        // scaleVelocity carries the damping state between frames.
                        scale = Mathf.SmoothDamp(scale, targetScale, ref scaleVelocity, 0.02f);

                        transform.localScale += Vector3.one * scale;

                        lastScale = scale;

                        // isComplete makes onComplete fire once per run, and Awake and OnEnable
                        // clear it again. The state stays ScaleToCurve, so later frames keep
                        // re-applying the final curve value.
                        if (animationTime >= 1 && onComplete != null && isComplete == false)
                        {
                            isComplete = true;
                            onComplete.Invoke();
                            return;
                        }
                    }
                    break;
                }
            case LerpState.LoopToCurve:
                {
                    delayTimer += Time.deltaTime;
                    if (delayTimer >= delayTime)
                    {
                        animationTime += Time.deltaTime * animationSpeed;

                        animationTime = Mathf.Clamp01(animationTime);

                        float evaluation = selectedCurve.Evaluate(animationTime);
                        transform.localScale -= Vector3.one * lastScale;

                        float targetScale = evaluation * amplitude;
                        scale = Mathf.SmoothDamp(scale, targetScale, ref scaleVelocity, 0.02f);

                        transform.localScale += Vector3.one * scale;

                        lastScale = scale;

                        if (animationTime >= 1)
                        {
                            animationTime = 0;
                        }
                    }
                    break;
                }
            case LerpState.CustomScale:
                {
                    delayTimer += Time.deltaTime;
                    if (delayTimer >= delayTime)
                    {
                        // customSpeed is the SmoothDamp smoothing time in seconds, so larger
                        // values approach endScale more slowly.
                        transform.localScale = Vector3.SmoothDamp(transform.localScale, endScale, ref velocity , customSpeed);
                        // Unity's Vector3 == compares approximately, so EndLerp fires once
                        // SmoothDamp gets close enough rather than only on exact equality.
                        if (transform.localScale == endScale )
                        {
                            EndLerp();
                        }
                    }
                    break;
                }
            case LerpState.Delay:
                {
                    delayTimer += Time.deltaTime;
                    if (delayTimer >= delayTime)
                    {
                        StartRandomScaleLerp();
                    }
                    break;
                }
            case LerpState.Lerp:
                {
                    delayTimer += Time.deltaTime;
                    if (delayTimer >= delayTime)
                    {

                        lerpTimer += Time.deltaTime * pulsateSpeed;

                        // A pass lasts until lerpTimer exceeds 2, which takes 2 / pulsateSpeed
                        // seconds (0.4 s at the default 5). The scale grows to endScale over the
                        // first unit and shrinks back over the second, and a lerpCount of 0 pulses
                        // forever.
                        if (lerpTimer > lerpDuration * pingPong)
                        {
                            lerpTimer = defaultTimer;
                            lerpCounter++;
                        }

                        if (lerpCounter >= lerpCount && lerpCount != 0)
                        {
                            EndLerp();
                            return;
                        }

                        float normalizedValue = Mathf.PingPong(lerpTimer, 1);

                        transform.localScale = Vector3.Lerp(startScale, endScale, normalizedValue);
                    }
                    break;
                }
            case LerpState.RandomScale:
                {
                    lerpTimer += Time.deltaTime * pulsateSpeed;

                    if (lerpTimer > lerpDuration * pingPong)
                    {
                        lerpTimer = defaultTimer;
                        // Each pass picks a new peak of (startScale + scaleIncrease) times a
                        // factor between 0.8 and 1.2. With a start of 1 and an increase of 0.05,
                        // the peak lands between 0.84 and 1.26 per axis.
                        endScale = new Vector3(startScale.x + scaleIncrease, startScale.y + scaleIncrease, startScale.z + scaleIncrease) * (1f + Random.Range(-0.2f, 0.2f));
                        lerpCounter++;
                    }

                    if (lerpCounter >= lerpCount && lerpCount != 0)
                    {
                        EndLerp();
                        return;
                    }

                    float normalizedValue = Mathf.PingPong(lerpTimer, 1);

                    transform.localScale = Vector3.Lerp(startScale, endScale, normalizedValue);
                    break;
                }
        }
    }
}
