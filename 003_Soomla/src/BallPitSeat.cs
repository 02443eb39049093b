/*
 * Passes any touch on this seat to its ToyBallPit.
 */
using UnityEngine;

public class BallPitSeat : MonoBehaviour, ITouchable
{
    public ToyBallPit ballPit;
    public int index;

    public void OnTouch(TouchInfo touch)
    {
        ballPit.OnTouch(touch);
    }
}
