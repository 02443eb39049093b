/*
 * Wraps one touch for the input code, keeping its world position from the given camera and its
 * screen position. It also records where and when the touch began. The first updatePos call more
 * than 0.05 s after the start tests once whether the touch has moved far enough, in world units,
 * to count as a swipe.
 */
using UnityEngine;

public enum TouchGesture { Tap, Swipe, HoldSwipe}

public class TouchInfo
{
    public Touch touch;
    public Camera camSpace;
    public Vector3 pos;
    public Vector3 screenPos;
    public Vector3 startPos;
    public bool active;
    public TouchGesture gesture;
    public float startTime;
    /// <summary>
    /// Compared against the world-space distance from the start point, so 0.2 means 0.2 world
    /// units.
    /// </summary>
    public float swipeDistanceThreshold = 0.2f;

    public TouchInfo(Touch _touch,Camera _camSpace)
    {
        touch = _touch;
        camSpace = _camSpace;
        active = true;
        updatePos();
        startPos = pos;
        startTime = Time.time;
    }
    /// <summary>
    /// Builds a touch from a bare screen position. The start is set after updatePos, so the swipe
    /// test is skipped during construction.
    /// </summary>
    public TouchInfo(Vector2 pos,Camera _camSpace)
    {
        touch = new Touch();
        touch.position = pos;
        camSpace = _camSpace;
        active = true;
        updatePos();
        startPos =camSpace.ScreenToWorldPoint(pos);
        startTime = Time.time;
    }
    private bool swipeTested;
    private Vector3 prevPos;
    private Vector3 currentPos;
    public Vector2 swipeDirection;
    public float swipeDistance;
    /// <summary>
    /// Does nothing without a camera. While startPos is still zero, as during the first
    /// constructor's call, the swipe test and prevPos are skipped.
    /// </summary>
    public void updatePos()
    {
        if (camSpace != null)
        {
            pos = camSpace.ScreenToWorldPoint(touch.position);
            currentPos = screenPos=touch.position;
            if (startPos != Vector3.zero)
            {
                // Runs only once per touch: a short move at that moment leaves the gesture at its
                // Tap default for good.
                if (!swipeTested && Time.time> startTime + 0.05f)
                {
                    swipeTested = true;
                    swipeDistance = Vector2.Distance(startPos, pos);
                    if (swipeDistance>=swipeDistanceThreshold)
                    {
                        swipeDirection = prevPos - (Vector3)currentPos;
                        swipeDirection.Normalize();
                        gesture = TouchGesture.Swipe;
                    }
                    
                }
                // Kept in screen coordinates, the same space as currentPos.
                prevPos = touch.position;       
            }
        }
    }
}
