/*
 * Starts each listed object's LerpScale and LerpColor with separate random delays of 0 to 1
 * second. The objects stay hidden until their scale delay runs out, so they pulse and tint out of
 * step.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimatedImage : MonoBehaviour {
    float maxDelay = 1f;
    public RectTransform[] objList;
    public RectTransform bounds;

    float minDelay = 0.0f;

    void Start() {
        foreach (RectTransform obj in objList) {
            GameObject g = obj.gameObject;
            g.GetComponent<LerpScale>().StartLerp(Random.Range(minDelay, maxDelay));
            g.GetComponent<LerpColor>().StartLerp(Random.Range(minDelay, maxDelay));
        }
    }
}
