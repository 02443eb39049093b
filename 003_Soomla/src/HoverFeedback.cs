/*
 * Scales an object up while something hovers over it and eases it back down afterwards; the hover
 * can be a dragged world object overlapping its collider or a touch flagged through hoveringTouch.
 * Hover drives a 0–1 timer, which is shaped by the first shared animation curve, smoothed and
 * written into ScaleByZ's multiplier.
 */
using UnityEngine;

public class HoverFeedback : MonoBehaviour {

    private float animationTime;
    private float smoothScale;
    private float scaleVelocity;
    public float scaleStrength= 0.1f;

    public bool hovering;
    public ScaleByZ scaleByZ;

    /// <summary>
    /// Captured in Awake; Update overwrites the multiplier every frame relative to this value.
    /// </summary>
    private float startZScale;

    public bool hoveringTouch;
    public TouchInfo hoverTouch;

    public bool canHover;

    private void Awake() {
        startZScale = scaleByZ.scaleMultiplier;
        canHover = true;
    }

    void Update() {

        if(hoveringTouch) {
            if(hoverTouch.touch.phase == TouchPhase.Ended) {
                hovering = false;
                hoveringTouch = false;
            }
        }

        if(World.instance.isDraggingObject && World.instance.draggingObject != null) {

            Vector2 dragPos = World.instance.draggingObject.transform.position;

            int thisId = gameObject.GetInstanceID();
            Collider2D[] colls = Physics2D.OverlapBoxAll(dragPos, Vector2.one * 0.5f, 0);
            hovering = false;
            for(int i = 0; i < colls.Length; i++) {
                if(colls[i].gameObject.GetInstanceID() == thisId) {
                    hovering = true;
                    // The final hover result is whatever canHover holds, so an overlap counts only
                    // while hovering is allowed.
                    hovering = canHover;
                    break;
                }
            }
        } else if(!hoveringTouch) {
            hovering = false;
        }

        if(hovering) {
            // At 4 per second the timer crosses its full 0–1 range in 0.25 seconds.
            animationTime += Time.deltaTime * 4;
        } else {
            animationTime -= Time.deltaTime * 4;
        }
        animationTime = Mathf.Clamp01(animationTime);

        float t = 0;

        if(hovering) {
            t = World.instance.animationCurves[0].Evaluate(animationTime);
        } else {
            // Falling uses the curve mirrored in time, so easing out plays the easing-in shape in
            // reverse.
            t = 1f - World.instance.animationCurves[0].Evaluate(1f - animationTime);
        }

        smoothScale = Mathf.SmoothDamp(smoothScale, t, ref scaleVelocity, 0.02f);

        // With scaleStrength 0.1, a full hover gives 1.1 times the starting multiplier.
        float tScale = 1 + (smoothScale * scaleStrength);

        scaleByZ.scaleMultiplier = startZScale * tScale;
    }
}
