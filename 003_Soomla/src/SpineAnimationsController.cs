/*
 * Wraps a Spine SkeletonAnimation so that animations can be played by track index. SpineAni pairs
 * an animation reference with a track number. The controller creates one SpineTrack per index on
 * first use, seeding it with an empty animation, and passes play, queue, clear and reset calls to
 * the AnimationState. Play calls store the returned TrackEntry in the SpineTrack so its time scale
 * is applied. Direction flips the skeleton horizontally before playing.
 */
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;

public enum Direction { Neutral, Left, Right }

public class SpineAni
{
    public AnimationReferenceAsset refAni;
    public string refAniName;
    public int ind;
    public SpineAni(AnimationReferenceAsset _refAni, int _ind)
    {
        refAni = _refAni;
        ind = _ind;
    }
    /// <summary>
    /// Stores only a name; the controller's play methods read refAni, which stays null here.
    /// </summary>
    public SpineAni(string _refAni, int _ind)
    {
        refAniName = _refAni;
        ind = _ind;
    }
}
public class SpineAnimationsController
{
    public SkeletonAnimation skeletonAnimation;
    public TrackEntry trackableEntry;

    private Dictionary<int, SpineTrack> tracks = new Dictionary<int, SpineTrack>();
    private int aniInd;
    public SpineAnimationsController(SkeletonAnimation skeleton)
    {
        skeletonAnimation = skeleton;
        aniInd = 0;
    }

    public SpineTrack GetTrackByIndex(int ind)
    {
        // The first request for an index seeds that track with an empty animation, using zero mix
        // and zero delay.
        if (!tracks.TryGetValue(ind, out SpineTrack track))
        {
            track = new SpineTrack(ind);
            track.setAnimation(skeletonAnimation.AnimationState.AddEmptyAnimation(ind, 0f, 0f));
            tracks.Add(ind, track);
            return track;
        }
        return track;
    }

    /// <summary>
    /// Queues after the current entry instead of replacing it. The returned entry is not stored in
    /// the SpineTrack, so that track's time scale is not applied to it.
    /// </summary>
    public TrackEntry AddToPlaySequence(SpineAni ani, bool loop = false, float delay = 0f, Direction _dir = Direction.Neutral)
    {
        Turn(_dir);
        SpineTrack track = GetTrackByIndex(ani.ind);
        return skeletonAnimation.AnimationState.AddAnimation(track.index, ani.refAni, loop, delay);
    }

    public void TrackEntry(TrackEntry _entry)
    {
        trackableEntry = _entry;
    }

    public TrackEntry PlayAnimation(SpineAni ani, bool loop = false, Direction dir = Direction.Neutral)
    {
        Turn(dir);
        SpineTrack track = GetTrackByIndex(ani.ind);
        // Replaces the track's animation at once; setAnimation then applies the stored time scale
        // to the new entry.
        TrackEntry trackEntry = skeletonAnimation.AnimationState.SetAnimation(ani.ind, ani.refAni, loop);
        track.setAnimation(trackEntry);
        return trackEntry;
    }

    public void PlayRandomAnimation(List<SpineAni> anis, bool loop = false, Direction dir = Direction.Neutral)
    {
        Turn(dir);
        // Any element can be chosen, since the integer Range excludes Count; an empty list throws
        // on indexing.
        int aniIndex = UnityEngine.Random.Range(0, anis.Count);
        SpineAni ani = anis[aniIndex];
        SpineTrack track = GetTrackByIndex(ani.ind);
        TrackEntry trackEntry = skeletonAnimation.AnimationState.SetAnimation(ani.ind, ani.refAni, loop);

        track.setAnimation(trackEntry);
    }

    private void Turn(Direction dir)
    {
        // Neutral leaves ScaleX unchanged.
        switch (dir)
        {
            case Direction.Left:
                skeletonAnimation.skeleton.ScaleX = 1;
                break;
            case Direction.Right:
                skeletonAnimation.skeleton.ScaleX = -1;
                break;
        }
    }

    public void ClearTrack(SpineTrack track)
    {
        skeletonAnimation.AnimationState.ClearTrack(track.index);
        track.setAnimation(skeletonAnimation.AnimationState.AddEmptyAnimation(track.index, 0f, 0f));
    }

    /// <summary>
    /// Unlike ClearTrack, also returns the skeleton to its setup pose and applies one update so
    /// that the pose shows immediately.
    /// </summary>
    public void ResetTrack(SpineTrack track)
    {
        skeletonAnimation.AnimationState.ClearTrack(track.index);
        skeletonAnimation.skeleton.SetToSetupPose();
        skeletonAnimation.Update(Time.deltaTime);
        track.setAnimation(skeletonAnimation.AnimationState.AddEmptyAnimation(track.index, 0f, 0f));
    }

    /// <summary>
    /// The same steps as ResetTrack, but located by a SpineAni's index, creating the track if it is
    /// absent.
    /// </summary>
    public void RemoveAnimation(SpineAni animation)
    {
        skeletonAnimation.AnimationState.ClearTrack(animation.ind);
        SpineTrack track = GetTrackByIndex(animation.ind);
        skeletonAnimation.skeleton.SetToSetupPose();
        skeletonAnimation.Update(Time.deltaTime);
        track.setAnimation(skeletonAnimation.AnimationState.AddEmptyAnimation(track.index, 0f, 0f));
    }


    public SpineAni AddRef(AnimationReferenceAsset refAni)
    {
        // Targets track 0 and leaves aniInd unchanged.
        return new SpineAni(refAni, 0);
    }

    public SpineAni AddRef(AnimationReferenceAsset refAni, int _trackInd)
    {
        // aniInd becomes the given index plus one; for example, track 2 sets it to 3.
        aniInd = _trackInd + 1;
        return new SpineAni(refAni, _trackInd);
    }

    public SpineAni AddRef(string refAni, int _trackInd)
    {
        aniInd = _trackInd + 1;
        return new SpineAni(refAni, _trackInd);
    }

    public List<SpineAni> AddRef(List<AnimationReferenceAsset> refAnis, int _trackInd)
    {
        List<SpineAni> anis = new List<SpineAni>();
        foreach (AnimationReferenceAsset refAni in refAnis)
        {
            anis.Add(new SpineAni(refAni, _trackInd));
        }
        aniInd = _trackInd + 1;
        return anis;
    }
}
