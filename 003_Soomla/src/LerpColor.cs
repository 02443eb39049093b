/*
 * Tints an Image or SpriteRenderer back and forth between startColor and endColor, either at once
 * or after a delay, and restores startColor when the passes run out. Update runs a small state
 * machine over lerpState: Delay counts seconds and then calls StartLerp, Lerp advances the
 * ping-pong, and EndLerp returns to Neutral.
 */
using UnityEngine;
using UnityEngine.UI;

public class LerpColor : MonoBehaviour {
    public Color startColor = Color.white;
    public Color endColor = Color.red;
    public int lerpCount = 1;
    public float lerpSpeed = 5.0f;

    float defaultTimer = -0.01f;
    float lerpDuration = 1f;
    float lerpTimer;
    int lerpMultiplier = 1;
    int lerpCounter = 0;
    const int pingPong = 2;

    Color lerpedColor = Color.white;

    [Header("Assign Image Or SpriteRenderer, depending on object type.")]
    public Image image;
    public SpriteRenderer sprite;

    public LerpState lerpState;
    float delayTime;
    float delayTimer;

    void Start() {
        if (lerpState == LerpState.Lerp) {
            StartLerp();
        }
    }

    /// <summary>
    /// Sets only the mode and its parameters; the timer and pass counter keep their current values.
    /// </summary>
    public void StartCustomLerp(LerpState _lerpState = LerpState.Lerp, float _lerpSpeed = 5, int _lerpCount = 2) {
        lerpState = _lerpState;
        lerpSpeed = _lerpSpeed;
        lerpCount = _lerpCount;
    }

    public void StartLerp() {
        lerpTimer = defaultTimer;
        lerpState = LerpState.Lerp;
    }

    public void StartLerp(float _delay) {
        delayTime = _delay;
        delayTimer = 0;
        lerpTimer = defaultTimer;
        lerpState = LerpState.Delay;
    }

    public void EndLerp() {
        lerpState = LerpState.Neutral;
        lerpedColor = startColor;
        ApplyColor(startColor);
        lerpCounter = 0;
        lerpTimer = defaultTimer;
    }

    /// <summary>
    /// Either target may be left empty; the color goes to whichever of image and sprite is
    /// assigned, or to both.
    /// </summary>
    void ApplyColor(Color _color) {
        if (image != null) {
            image.color = _color;
        }
        if (sprite != null) {
            sprite.color = _color;
        }
    }

    void Update() {
        switch (lerpState) {
            case LerpState.Neutral: {
                    return;
                }
            case LerpState.Lerp: {
                    // lerpTimer runs from -0.01 to just over 2 (lerpDuration times pingPong).
                    // PingPong(t, 1) climbs from 0 to 1 over the first unit and falls back over
                    // the second, so one pass goes start, end, start; at lerpSpeed 5 a pass takes
                    // about 0.4 s.
                    lerpTimer += Time.deltaTime * lerpSpeed;

                    if (lerpTimer > lerpDuration * pingPong) {
                        lerpTimer = defaultTimer;
                        lerpCounter++;
                    }

                    // A lerpCount of 0 skips this check, so the color cycles until EndLerp is
                    // called; with lerpCount 2 it stops after the second pass.
                    if (lerpCounter >= lerpCount && lerpCount != 0) {
                        EndLerp();
                        return;
                    }

                    float normalizedValue = Mathf.PingPong(lerpTimer, 1);

                    lerpedColor = Color.Lerp(startColor, endColor, normalizedValue);
                    ApplyColor(lerpedColor);
                    break;
                }
            case LerpState.Delay: {
                    delayTimer += Time.deltaTime;
                    if (delayTimer >= delayTime) {
                        StartLerp();
                    }
                    break;
                }
            default: {
                    break;
                }
        }
    }
}
