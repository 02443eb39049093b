/*
 * Handlers that act on the ToySkate found in Start. They switch the skate's and its rider's
 * animations by direction, reset the skate's trick counter and Animator parameter, and track cycle
 * progress in isCycleCompleted and cyclesCompleted. Reset clears that progress.
 */
using UnityEngine;

public class ToyAnimationEventSkate : ToyAnimationEventBase
{
    public int wheelRotateDirection, cyclesCompleted;
    public bool isCycleCompleted;
    ToySkate skate;

    void Start()
    {
        isCycleCompleted = false;
        cyclesCompleted = 0;
        skate = GetComponentInParent<ToySkate>();
    }

    public void Reset()
    {
        isCycleCompleted = false;
        cyclesCompleted = 0;
    }

    public void ChangeWheelDirection(int _direction)
    {
        SoundController.instance.PlaySound(Sounds.SkateboardRide, 1, true, transform.position.x, 0.25f);
        // Only -1 selects the left ride; any other value plays RideRight.
        if (_direction == -1)
        {
            skate.animController.PlayAnimation(skate.animList.RideLeft, false, Direction.Left);
            skate.animal.animController.PlayAnimation(skate.animal.animList.IdleLeft, false, Direction.Left);
        }
        else
        {
            skate.animController.PlayAnimation(skate.animList.RideRight, false, Direction.Left);
            skate.animal.animController.PlayAnimation(skate.animal.animList.IdleLeft, false, Direction.Right);
        }
    }
    public void ResetTrickNumber()
    {
        skate.currentTrick = 0;
        // Keeps the Animator's trickNum parameter equal to the cleared counter.
        skate.animator.SetInteger("trickNum", skate.currentTrick);
    }
    public void EndAnimationCompleted()
    {
        isCycleCompleted = true;
    }

    public void BeginInAirAnim()
    {
        // The looping airborne pose and Surprise are both started on the rider; EndInAirAnim swaps
        // them for Idle and ToungeOut.
        skate.animal.animController.PlayAnimation(skate.animal.animList.InTheAir, true);
        skate.animal.animController.PlayAnimation(skate.animal.animList.Surprise, true);
    }

    public void EndInAirAnim()
    {
        skate.animal.animController.PlayAnimation(skate.animal.animList.Idle, true);
        skate.animal.animController.PlayAnimation(skate.animal.animList.ToungeOut, true);
    }

    public void IdleCycleCompleted()
    {
        cyclesCompleted++;
    }

    void Update()
    {
        
    }
}
