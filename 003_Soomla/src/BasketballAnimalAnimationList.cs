using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The clips of a basketball animal, like AnimalAnimationsList but for the skeleton of the
/// BasketballAnimal beside it: body clips on track 0, the emotion and neutral faces on track 1.
/// </summary>
public class BasketballAnimalAnimationList : AnimationListBase
{
	public AnimationReferenceAsset WalkLeftRef;
	public AnimationReferenceAsset IdleRef;
	public AnimationReferenceAsset NeutralRef;
	public AnimationReferenceAsset InTheAirRef;
	public List<AnimationReferenceAsset> emotionRefs;

	[HideInInspector] public SpineAni WalkLeft;
	[HideInInspector] public SpineAni Idle;
	[HideInInspector] public SpineAni Neutral;
	[HideInInspector] public SpineAni InTheAir;
	[HideInInspector] public List<SpineAni> emotionAni;

	[HideInInspector] public SpineTrack TrackMovement;

	[HideInInspector] public bool isInitialized;

	/// <summary>
	/// True once the animal's skeleton is loaded.
	/// </summary>
	public bool isReady
	{
		get
		{
			SkeletonAnimation _skeleton = GetComponent<BasketballAnimal>().skeleton;
			return _skeleton != null && _skeleton.Skeleton != null;
		}
	}

	public override SpineAnimationsController Init()
	{
		actions = new SpineAnimationsController(GetComponent<BasketballAnimal>().skeleton);

		WalkLeft = actions.AddRef(WalkLeftRef, 0);
		Idle = actions.AddRef(IdleRef, 0);
		InTheAir = actions.AddRef(InTheAirRef, 0);
		Neutral = actions.AddRef(NeutralRef, 1);
		emotionAni = actions.AddRef(emotionRefs, 1);

		TrackMovement = actions.GetTrackByIndex(0);

		isInitialized = true;
		return actions;
	}
}
