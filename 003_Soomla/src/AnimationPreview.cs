/*
 * Previews a Spine animation in the editor and in play mode. RefreshPreview compares refAni and loop with
 * their cached copies and, when either has changed, restarts playback through replay, then applies
 * timeScale to the current track. replay resets the previous track, then builds a new controller
 * on this object's SkeletonAnimation and plays refAni on track 0.
 */
using UnityEngine;
using Spine.Unity;

[ExecuteInEditMode]
public class AnimationPreview : MonoBehaviour 
{
	private SpineAnimationsController animations;
	private SpineTrack track;
	public AnimationReferenceAsset refAni;
	AnimationReferenceAsset copyAni;
	public bool loop;
	bool loopCopy;
	public float timeScale = 1;

    void Awake()
	{
	}

	void Start()
	{
	}

	void Update()
	{
		RefreshPreview();
	}

	void RefreshPreview()
	{
		if (refAni != null && refAni != copyAni)  
		{
			replay();
			copyAni = refAni;
		}


		if( loop != loopCopy)
		{
			replay();
			loopCopy = loop;
		}

		if( track != null)
		{
			track.setTimeScale( timeScale);
		}
	}


	void replay()
	{
		if (animations != null)
			animations.ResetTrack(track);

		animations = new SpineAnimationsController(GetComponent<SkeletonAnimation>());
		SpineAni mixAni = animations.AddRef(refAni);
		animations.PlayAnimation(mixAni, loop, Direction.Neutral);
		track = animations.GetTrackByIndex(0);
	}



}
