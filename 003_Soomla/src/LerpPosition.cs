/*
 * Moves a RectTransform between startPos and a random local point inside bounds, optionally after
 * a delay. StartWithDelay parks the component in Delay, and once the delay has passed
 * StartDelayedLerp starts the queued mode; Random is the only mode handled there. In Random mode
 * each ping-pong pass goes out and back, and a new target is drawn when a pass ends.
 */
using UnityEngine;

public class LerpPosition : MonoBehaviour {
    Vector3 startPos;
    public Vector3 endPos;
    public RectTransform bounds;
    public RectTransform obj;
    public int lerpCount = 1;
    public float lerpSpeed = 5.0f;

    float defaultTimer = -0.01f;
    float lerpDuration = 1f;
    float lerpTimer;
    int lerpCounter = 0;
    const int pingPong = 2;

    public LerpPositionState lerpState;
    LerpPositionState nextLerpState;
    float delayTime;
    float delayTimer;

    void Start() {
        
    }

    public void StartWithDelay(float _delay, LerpPositionState _nextLerpState) {
        delayTime = _delay;
        delayTimer = 0;
        lerpState = LerpPositionState.Delay;
        nextLerpState = _nextLerpState;
    }

    public void StartRandomLerp() {
        // The target comes from a box centred on the origin with the size of bounds: for bounds of
        // 400 by 200, x falls in -200..200 and y in -100..100, with z always 0.
        endPos = new Vector3(Random.Range(-bounds.sizeDelta.x / 2, bounds.sizeDelta.x / 2), Random.Range(-bounds.sizeDelta.y / 2, bounds.sizeDelta.y / 2), 0);
        lerpState = LerpPositionState.Random;
    }

    void StartDelayedLerp() {
        switch (nextLerpState) {
            case LerpPositionState.Random: {
                    StartRandomLerp();
                    break;
                }
        }
    }


    void Update() {
        switch (lerpState) {
            case LerpPositionState.Random: {
                    lerpTimer += Time.deltaTime * lerpSpeed;

                    if (lerpTimer > lerpDuration * pingPong) {
                        lerpTimer = defaultTimer;
                        lerpCounter++;
                        endPos = new Vector3(Random.Range(-bounds.sizeDelta.x / 2, bounds.sizeDelta.x / 2), Random.Range(-bounds.sizeDelta.y / 2, bounds.sizeDelta.y / 2), 0);
                    }

                    // After lerpCount passes (when lerpCount is not 0), Update returns early every
                    // frame and leaves obj where the last frame placed it.
                    if (lerpCounter >= lerpCount && lerpCount != 0) {
                        return;
                    }

                    float normalizedValue = Mathf.PingPong(lerpTimer, 1);

                    obj.localPosition = Vector3.Lerp(startPos, endPos, normalizedValue);
                    break;
                }
            case LerpPositionState.Delay: {
                    delayTimer += Time.deltaTime;
                    if (delayTimer >= delayTime) {
                        StartDelayedLerp();
                    }
                    break;
                }
        }
    }
}
