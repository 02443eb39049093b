/*
 * Builds a Spine animation controller for the assigned skeleton and registers the idle and
 * on-animal clips through it. Idle, OnAnimal and TrackMovement are filled only by Init, so Init
 * must run before they are used. TrackMovement is track zero.
 */
using Spine.Unity;
using UnityEngine;

public class AnimationListToyBox : AnimationListBase
{
    public AnimationReferenceAsset IdleRef;
    public AnimationReferenceAsset OnAnimalRef;

    public SpineAni Idle;
    public SpineAni OnAnimal;


    public SkeletonAnimation skeleton;

    [HideInInspector]
    public SpineTrack TrackMovement;

    public override SpineAnimationsController Init()
    {

        this.actions = new SpineAnimationsController(skeleton);


        this.Idle = this.actions.AddRef(IdleRef);
        this.OnAnimal = this.actions.AddRef(OnAnimalRef);


        this.TrackMovement = this.actions.GetTrackByIndex(0);

        return this.actions;

    }
}
