/*
 * Builds a SpineAnimationsController for the assigned skeleton, registers the idle and active
 * references as playable handles and keeps track 0 for movement; Init must run before Idle, Active
 * or TrackMovement are read.
 */
using UnityEngine;
using Spine.Unity;

public class DemaskingMachineAnimationsList : AnimationListBase {

    public AnimationReferenceAsset IdleRef;
    public AnimationReferenceAsset ActiveRef;
    public SpineAni Idle, Active;

    public SkeletonAnimation skeleton;
    [HideInInspector]
    public SpineTrack TrackMovement;

    public override SpineAnimationsController Init() {
        actions = new SpineAnimationsController(skeleton);
        Idle = actions.AddRef(IdleRef);
        Active = actions.AddRef(ActiveRef); 
        TrackMovement = actions.GetTrackByIndex(0);
        return actions;
    }
}
