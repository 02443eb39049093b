/*
 * Turns inspector-assigned Spine animation references into runtime animation handles on one shared
 * controller, and groups them into tracks and reaction lists. Init builds the controller from the
 * skeleton on the sibling AnimalBehaviour component, registers every reference, fills the emotion
 * and left-facing lists, and then looks up three tracks by index. The two random getters read only
 * the left-facing lists, so Init must run before either of them is called.
 */
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;

public class AnimalAnimationsList : AnimationListBase
{
    /// <summary>
    /// Each reference set in the inspector is passed to AddRef in Init, and the handle that call
    /// returns is stored in the matching field below.
    /// </summary>
    public AnimationReferenceAsset ChewRef;
    public AnimationReferenceAsset EatRef;
    public AnimationReferenceAsset EatEndRef;
    public AnimationReferenceAsset EatStartRef;
    public AnimationReferenceAsset EyesCloseRef;
    public AnimationReferenceAsset FawnLeftRef;
    public AnimationReferenceAsset HappyRef;
    public AnimationReferenceAsset HeadShakeRef;
    public AnimationReferenceAsset HeadShakeLeftRef;
    public AnimationReferenceAsset IdleRef;
    public AnimationReferenceAsset IdleLeftRef;
    public AnimationReferenceAsset InLoveRef;
    public AnimationReferenceAsset InTheAirRef;
    public AnimationReferenceAsset LayRef;
    public AnimationReferenceAsset LookAroundRef;
    public AnimationReferenceAsset NeutralRef;
    public AnimationReferenceAsset NodRef;
    public AnimationReferenceAsset NodLeftRef;
    public AnimationReferenceAsset SadRef;
    public AnimationReferenceAsset SquatRef;
    public AnimationReferenceAsset SurpriseRef;
    public AnimationReferenceAsset TalkRef;
    public AnimationReferenceAsset ToungeOutRef;
    public AnimationReferenceAsset WalkRef;
    public AnimationReferenceAsset WalkLeftRef;
    public AnimationReferenceAsset WaveRef;
    public AnimationReferenceAsset WaveLeftRef;
    public AnimationReferenceAsset GalopRunRef;
    public AnimationReferenceAsset TongueEyesRef;
    public AnimationReferenceAsset AirplaneRef;
    public AnimationReferenceAsset SlideRef;
    public AnimationReferenceAsset SwingLeftRef;
    public AnimationReferenceAsset TunnelWalkRef;
    public AnimationReferenceAsset TunnelJumpRef;
    public AnimationReferenceAsset WalkDizzyLeftRef;
    public AnimationReferenceAsset SingRef;
    public AnimationReferenceAsset EatStartSideRef;

    /// <summary>
    /// Hidden from the inspector because Init assigns these fields from the Ref fields above; they
    /// hold nothing useful until Init has run.
    /// </summary>
    [HideInInspector] public SpineAni Chew;
    [HideInInspector] public SpineAni Eat;
    [HideInInspector] public SpineAni EatEnd;
    [HideInInspector] public SpineAni EatStart;
    [HideInInspector] public SpineAni EyesClose;
    [HideInInspector] public SpineAni FawnLeft;
    [HideInInspector] public SpineAni Happy;
    [HideInInspector] public SpineAni HeadShake;
    [HideInInspector] public SpineAni HeadShakeLeft;
    [HideInInspector] public SpineAni Idle;
    [HideInInspector] public SpineAni IdleLeft;
    [HideInInspector] public SpineAni InLove;
    [HideInInspector] public SpineAni InTheAir;
    [HideInInspector] public SpineAni Lay;
    [HideInInspector] public SpineAni LookAround;
    [HideInInspector] public SpineAni Neutral;
    [HideInInspector] public SpineAni Nod;
    [HideInInspector] public SpineAni NodLeft;
    [HideInInspector] public SpineAni Sad;
    [HideInInspector] public SpineAni Squat;
    [HideInInspector] public SpineAni Surprise;
    [HideInInspector] public SpineAni Talk;
    [HideInInspector] public SpineAni ToungeOut;
    [HideInInspector] public SpineAni Walk;
    [HideInInspector] public SpineAni WalkLeft;
    [HideInInspector] public SpineAni Wave;
    [HideInInspector] public SpineAni WaveLeft;
    [HideInInspector] public SpineAni GalopRun;
    [HideInInspector] public SpineAni TongueEyes;
    [HideInInspector] public SpineAni Airplane;
    [HideInInspector] public SpineAni Slide;
    [HideInInspector] public SpineAni SwingLeft;
    [HideInInspector] public SpineAni TunnelWalk;
    [HideInInspector] public SpineAni TunnelJump;
    [HideInInspector] public SpineAni WalkDizzyLeft;
    [HideInInspector] public SpineAni Sing;
    [HideInInspector] public SpineAni EatStartSide;

    /// <summary>
    /// Fetched at the end of Init as tracks 0, 1 and 2, the same numbers passed to AddRef for the
    /// eating clips (2) and the face clips such as Happy, Sad and Talk (1).
    /// </summary>
    [HideInInspector] public SpineTrack TrackMovement;
    [HideInInspector] public SpineTrack TrackEmotion;
    [HideInInspector] public SpineTrack TrackEat;

    /// <summary>
    /// The same handle can appear in several lists: Happy and Surprise are in all three, and InLove
    /// is in both the tap and the conversation lists.
    /// </summary>
    [HideInInspector] public List<SpineAni> actionClickEmotions;
    [HideInInspector] public List<SpineAni> actionOnCollisionEmotions;
    [HideInInspector] public List<SpineAni> actionCommunicationEmotions;

    /// <summary>
    /// These two lists feed the random getters at the end of the class, and the response list is a
    /// subset of the gesture list.
    /// </summary>
    [HideInInspector] public List<SpineAni> directionLeftAnim;
    [HideInInspector] public List<SpineAni> directionLeftResponse;

    /// <summary>
    /// Replaces the inherited actions controller with a new one each time it is called, so handles
    /// from an earlier call belong to the old controller.
    /// </summary>
    public override SpineAnimationsController Init()
    {
        // GetComponent returns null if no AnimalBehaviour is on this GameObject, and reading
        // skeletonAnimation then throws before any animation is registered.
        actions = new SpineAnimationsController(GetComponent<AnimalBehaviour>().skeletonAnimation);
        // The optional second argument is the same number later passed to GetTrackByIndex; calls
        // without it rely on the default that AddRef sets.
        Chew = actions.AddRef(ChewRef, 1);
        Eat = actions.AddRef(EatRef, 2);
        EatEnd = actions.AddRef(EatEndRef, 2);
        EatStart = actions.AddRef(EatStartRef, 2);
        EatStartSide = actions.AddRef(EatStartSideRef, 2);
        EyesClose = actions.AddRef(EyesCloseRef, 1);
        FawnLeft = actions.AddRef(FawnLeftRef);
        Happy = actions.AddRef(HappyRef, 1);
        HeadShake = actions.AddRef(HeadShakeRef);
        HeadShakeLeft = actions.AddRef(HeadShakeLeftRef);
        Idle = actions.AddRef(IdleRef);
        IdleLeft = actions.AddRef(IdleLeftRef);
        InLove = actions.AddRef(InLoveRef, 1);
        InTheAir = actions.AddRef(InTheAirRef);
        Lay = actions.AddRef(LayRef);
        LookAround = actions.AddRef(LookAroundRef);
        Neutral = actions.AddRef(NeutralRef, 1);
        Nod = actions.AddRef(NodRef);
        NodLeft = actions.AddRef(NodLeftRef);
        Sad = actions.AddRef(SadRef, 1);
        Squat = actions.AddRef(SquatRef);
        Surprise = actions.AddRef(SurpriseRef, 1);
        Talk = actions.AddRef(TalkRef, 1);
        ToungeOut = actions.AddRef(ToungeOutRef, 1);
        Walk = actions.AddRef(WalkRef);
        WalkLeft = actions.AddRef(WalkLeftRef);
        Wave = actions.AddRef(WaveRef);
        WaveLeft = actions.AddRef(WaveLeftRef);
        GalopRun = actions.AddRef(GalopRunRef);
        TongueEyes = actions.AddRef(TongueEyesRef, 1);
        Airplane = actions.AddRef(AirplaneRef);
        Slide = actions.AddRef(SlideRef);
        SwingLeft = actions.AddRef(SwingLeftRef);
        TunnelWalk = actions.AddRef(TunnelWalkRef);
        TunnelJump = actions.AddRef(TunnelJumpRef);
        WalkDizzyLeft = actions.AddRef(WalkDizzyLeftRef);
        Sing = actions.AddRef(SingRef);

        // Each call to Init allocates fresh lists, so rerunning Init does not pile up duplicate
        // entries.
        actionClickEmotions = new List<SpineAni>();
        actionClickEmotions.Add(InLove);
        actionClickEmotions.Add(Happy);
        actionClickEmotions.Add(Surprise);

        actionOnCollisionEmotions = new List<SpineAni>();
        actionOnCollisionEmotions.Add(Happy);
        actionOnCollisionEmotions.Add(Surprise);
        actionOnCollisionEmotions.Add(EyesClose);
        actionOnCollisionEmotions.Add(TongueEyes);

        actionCommunicationEmotions = new List<SpineAni>();
        actionCommunicationEmotions.Add(InLove);
        actionCommunicationEmotions.Add(Talk);
        actionCommunicationEmotions.Add(Surprise);
        actionCommunicationEmotions.Add(Neutral);
        actionCommunicationEmotions.Add(Happy);
        actionCommunicationEmotions.Add(Sad);
        actionCommunicationEmotions.Add(ToungeOut);
        actionCommunicationEmotions.Add(TongueEyes);

        directionLeftAnim = new List<SpineAni>();
        directionLeftAnim.Add(NodLeft);
        directionLeftAnim.Add(FawnLeft);
        directionLeftAnim.Add(IdleLeft);
        directionLeftAnim.Add(WaveLeft);

        // HeadShakeLeft is the fifth left-facing gesture, so GetAnimByRandom picks each of the
        // five entries with a 1 in 5 chance.
        directionLeftAnim.Add(HeadShakeLeft);

        // Has three entries, so GetResponseAnimByRandom picks each one with a 1 in 3 chance.
        directionLeftResponse = new List<SpineAni>();
        directionLeftResponse.Add(NodLeft);
        directionLeftResponse.Add(IdleLeft);
        directionLeftResponse.Add(HeadShakeLeft);

        // Tracks are looked up only after all AddRef calls, once the controller has received every
        // animation index that is used.
        TrackMovement = actions.GetTrackByIndex(0);
        TrackEmotion = actions.GetTrackByIndex(1);
        TrackEat = actions.GetTrackByIndex(2);

        return actions;
    }

    /// <summary>
    /// The integer overload of Random.Range excludes its upper bound, so with Count 3 it returns 0,
    /// 1 or 2, which is always a valid index; an empty list would make it return 0 and the indexer
    /// throw.
    /// </summary>
    public SpineAni GetResponseAnimByRandom()
    {
        return directionLeftResponse[UnityEngine.Random.Range(0, directionLeftResponse.Count)];
    }
    /// <summary>
    /// Uses the same scheme on the five-entry gesture list: Range(0, 5) yields 0 to 4, and because
    /// the list is filled in Init, calling this before Init throws on the null list.
    /// </summary>
    public SpineAni GetAnimByRandom()
    {
        return directionLeftAnim[UnityEngine.Random.Range(0, directionLeftAnim.Count)];
    }
}
