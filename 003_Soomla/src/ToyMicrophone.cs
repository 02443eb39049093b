/*
 * Runs the microphone toy: while an animal is equipped, the animal plays its singing animation,
 * the microphone loops its active animation with particles, and a looping singing sound plays.
 * Start sets up the Spine controller and leaves the toy idle. Removal stops the animation,
 * particles and sound, and EndRemove then clears the ride timer.
 */
using UnityEngine;


public class ToyMicrophone : ToyBase
{
    [SerializeField]
    private ParticleSystem particles;

    private AnimationListMicrophone animList;
    private AudioSource singingSource;

    public override void Start()
    {
        particles.Stop();
        animList = GetComponent<AnimationListMicrophone>();
        animList.skeleton.Initialize(false);
        animController = animList.Init();
        StopToyAnimation();
    }

    public override void EquipedUpdate()
    {
        base.EquipedUpdate();
    }

    public override void BeginEquip(GameObject obj)
    {
        base.BeginEquip(obj);
    }

    /// <summary>
    /// Does not call the base method and sets up the equipped state here. It disables the hover
    /// collider, resets the animal's movement and emotion tracks, starts singing, and keeps the
    /// sound source so removal can stop it.
    /// </summary>
    public override void EndEquip()
    {
        hoverFeedback.GetComponent<Collider2D>().enabled = false;
        state = ToyState.Equipped;
        animal.ResetTrack(animal.animList.TrackMovement);
        animal.ResetTrack(animal.animList.TrackEmotion);
        animList.TrackMovement.setTimeScale(1);
        animal.PlayAnimation(animal.animList.Sing, Direction.Neutral);
        BeginToyAnimation();
        singingSource = SoundController.instance.PlayLoopSound(Sounds.AnimalSinging, true, animal.transform.position.x, 1);
    }

    public override void BeginRemove()
    {
        base.BeginRemove();
        StopToyAnimation();
        // The null check and the reset keep the sound from being stopped twice if removal runs
        // again.
        if(singingSource != null)
        {
            SoundController.instance.StopLoopSound(singingSource);
            singingSource = null;
        }
    }

    public override void EndRemove()
    {
        base.EndRemove();
        equipedTimer = 0;
    }

    /// <summary>
    /// Both this and BeginToyAnimation clear the movement track and set its time scale back to 1
    /// before playing, so neither animation inherits a changed speed.
    /// </summary>
    public override void StopToyAnimation()
    {
        animController.ClearTrack(animList.TrackMovement);
        animController.PlayAnimation(animList.Idle, true, Direction.Neutral);
        animList.TrackMovement.setTimeScale(1);

        particles.Stop();
    }

    public override void BeginToyAnimation()
    {
        animController.ClearTrack(animList.TrackMovement);
        animController.PlayAnimation(animList.Active, true, Direction.Neutral);
        animList.TrackMovement.setTimeScale(1);

        particles.Play();
    }
}
