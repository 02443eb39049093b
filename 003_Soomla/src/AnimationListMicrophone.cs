/*
 * Builds a Spine animation controller for the assigned skeleton and registers the idle and active
 * clips through it. Idle, Active and TrackMovement are filled only by Init, so Init must run
 * before they are used. TrackMovement is the controller's track at index zero.
 */
using Spine.Unity;
using UnityEngine;

public class AnimationListMicrophone : AnimationListBase
{
    public AnimationReferenceAsset IdleRef;
    public AnimationReferenceAsset ActiveRef;

    public SpineAni Idle;
    public SpineAni Active;


    public SkeletonAnimation skeleton;

    [HideInInspector]
    public SpineTrack TrackMovement;

    public override SpineAnimationsController Init()
    {
        this.actions = new SpineAnimationsController(skeleton);


        this.Idle = this.actions.AddRef(IdleRef);
        this.Active = this.actions.AddRef(ActiveRef);


        this.TrackMovement = this.actions.GetTrackByIndex(0);

        return this.actions;

    }
}
