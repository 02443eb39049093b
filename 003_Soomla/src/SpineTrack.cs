/*
 * Holds one track's current TrackEntry and a remembered time scale. setAnimation reapplies that
 * scale to each new entry, pause sets 0, and continueT restores the remembered value; all three
 * need setAnimation to have run first.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class SpineTrack
{
	public TrackEntry track;
	public int index;
    private float timeScale;

	public SpineTrack(int ind)
	{
		index = ind;
		timeScale = 1f;
	}

    public void setAnimation(TrackEntry _track)
    {
        track = _track;
        track.TimeScale = timeScale;
    }

    public void pause()
    {
        track.TimeScale = 0f;
    }

    public void continueT()
    {
        track.TimeScale = timeScale;
    }

    public void setTimeScale(float _timeScale)
    {
        timeScale = _timeScale;
        track.TimeScale = timeScale;
    }
}
