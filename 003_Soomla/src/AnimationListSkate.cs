/*
 * Builds a Spine controller for a skate skeleton and registers its idle and left and right ride
 * animations as SpineAni handles.
 */
using Spine.Unity;
using UnityEngine;

public class AnimationListSkate : AnimationListBase
{
    public AnimationReferenceAsset IdleRef;
    public AnimationReferenceAsset RideLeftRef;
    public AnimationReferenceAsset RideRightRef;


    public SpineAni Idle;
    public SpineAni RideLeft;
    public SpineAni RideRight;


    public SkeletonAnimation skeleton;

    [HideInInspector]
    public SpineTrack TrackMovement;

    /// <summary>
    /// Must run before Idle, RideLeft, RideRight or TrackMovement are used, because it creates
    /// them. TrackMovement is track 0.
    /// </summary>
    public override SpineAnimationsController Init()
    {
        actions = new SpineAnimationsController(skeleton);

        Idle = actions.AddRef(IdleRef);
        RideLeft = actions.AddRef(RideLeftRef);
        RideRight = actions.AddRef(RideRightRef);

        TrackMovement = actions.GetTrackByIndex(0);

        return actions;
    }
}
