using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

public class FakeAnimal : MonoBehaviour
{
	public Collider2D myCollider;
	public SkeletonAnimation spineObj;
	public SpineAnimationsController animController;
	public ToyBase toy;
	public bool isInteracting = false;
	/// <summary>
	/// How many loops the random paw animation plays before returning to idle; it is redrawn as 1
	/// or 2 each time that animation starts, since Random.Range with ints excludes 3.
	/// </summary>
	private int repeatCount = 3;

	private TouchInfo touch;

	private TrackEntry trackEntry;

	public AnimationReferenceAsset[] animsRef;
	public AnimationReferenceAsset[] idleAnimsRef;

	private List<SpineAni> anims;
	private List<SpineAni> idleAnims;

	int repeatCounter = 0;

	public void ActivateWithData(AnimalBehaviour _animal)
	{
		isInteracting = false;
		spineObj.Skeleton.SetSkin(_animal.animalData.type.ToString());
		spineObj.Skeleton.SetSlotsToSetupPose();
		spineObj.AnimationState.Apply(spineObj.Skeleton);

		if(animController == null)
        {
			animController = new SpineAnimationsController(spineObj);
		}
		InitAnims();
		PlayAnimation(AnimationDirection.None);
	}

	private void InitAnims()
    {
		// Runs once per component, and later activations keep the same SpineAni lists. They need
		// at least three entries in animsRef (left, center, right) and one in idleAnimsRef.
		if(anims != null && idleAnims != null)
        {
			return;
        }

        anims = new List<SpineAni>();
		var pawLeftAnim = animController.AddRef(animsRef[0]);
		var pawCenterAnim = animController.AddRef(animsRef[1]);
		var pawRightAnim = animController.AddRef(animsRef[2]);
		anims.Add(pawLeftAnim);
		anims.Add(pawCenterAnim);
		anims.Add(pawRightAnim);

		idleAnims = new List<SpineAni>();
		idleAnims.Add(animController.AddRef(idleAnimsRef[0]));
	}

	void PlayIdleAnimations()
	{
		animController.PlayAnimation(idleAnims[0], true);
	}

	public void PlayAnimation(AnimationDirection _dir = AnimationDirection.None)
	{
		if(isInteracting == false)
        {
			PlayIdleAnimations();
			return;
		}

		// A gesture animation is already playing and must finish in Update before another can
		// start.
		if (trackEntry != null)
		{
			return;
		}

		switch (_dir)
		{
			case AnimationDirection.None:
				//Heart animation
				trackEntry = animController.PlayAnimation(anims[Random.Range(0, anims.Count)], true);
				repeatCount = Random.Range(1, 3);
				repeatCounter = 0;
				break;
			case AnimationDirection.Left:
				//Paw Left animation
				trackEntry = animController.PlayAnimation(anims[0], false);
				break;
			case AnimationDirection.Center:
				//Paw Center animation
				trackEntry = animController.PlayAnimation(anims[1], false);
				break;
			case AnimationDirection.Right:
				//Paw Right animation
				trackEntry = animController.PlayAnimation(anims[2], false);
				break;
		}
	}

	public void OnTouch(TouchInfo _touch)
	{
		touch = _touch;
	}

	void Update()
	{
		if(trackEntry != null && trackEntry.IsComplete)
        {
			// Counts the loops played; a paw (not looping) ends once it is complete.
			repeatCounter = (int)(trackEntry.TrackTime / trackEntry.Animation.Duration);
			if (repeatCounter >= repeatCount || !trackEntry.Loop)
			{
				// Clearing isInteracting and trackEntry first makes PlayAnimation fall into the
				// idle branch.
				isInteracting = false;
				trackEntry = null;
				PlayAnimation();
			}
		}

		// The touch is cleared after use so that one swipe triggers removal only once.
		if (touch != null && touch.gesture == TouchGesture.Swipe)
		{
			toy.BeginRemove();
			touch = null;
		}
	}
}
