/*
 * Builds a Spine controller for a treadmill skeleton and registers its idle, normal run and crazy
 * run animations.
 */
using Spine.Unity;
using UnityEngine;

public class AnimationListTreadmill : AnimationListBase
{
	public AnimationReferenceAsset IdleRef;
	public AnimationReferenceAsset RunNormalRef;
	public AnimationReferenceAsset RunCrazyRef;


	public SpineAni Idle;
	public SpineAni RunNormal;
	public SpineAni RunCrazy;


	public SkeletonAnimation skeleton;

	[HideInInspector]
	public SpineTrack TrackMovement;

	/// <summary>
	/// Must run before the animation fields or TrackMovement, which is track 0, are used, because
	/// it creates them.
	/// </summary>
	public override SpineAnimationsController Init()
	{
		actions = new SpineAnimationsController(skeleton);

		Idle = actions.AddRef(IdleRef);
		RunNormal = actions.AddRef(RunNormalRef);
        RunCrazy = actions.AddRef(RunCrazyRef);

        TrackMovement = actions.GetTrackByIndex(0);



		return actions;
	}
}
