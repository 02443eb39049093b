/*
 * Runs one baby animal through its life as an egg, then a newborn, then the hand-off to an adult.
 * On Awake and Start it registers itself in World lists and restores its counters, state and
 * status from PlayerPrefs keys suffixed with animalData.id. Init then picks the Spine object for
 * the life type. For an egg, a timer counts down, after which taps crack it until tapToHatchCount
 * is reached and Init runs again as Newborn. For a newborn, Update cycles eat, eat end, sleep and
 * hungry until enough meals are counted; a tap then spawns an AnimalBehaviour and destroys this
 * object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Spine.Unity;
using UnityEngine;

public class AnimalBabyBehaviour : MonoBehaviour, ITouchable
{
    #region public
    public AnimalBabyStatus status;

    /// <summary>
    /// Saved under "babyState"+id. For an egg, CanGrow means taps are counted toward hatching; for
    /// a newborn it means a tap turns it into an adult.
    /// </summary>
    private AnimalBabyState state;
    /// <summary>
    /// Sub-phase of the newborn feeding cycle. Update moves it on each time eatStateTimer runs out,
    /// and None stops the countdown.
    /// </summary>
    private AnimalBabyEatState eatState;

    public AnimalData animalData;

    private AnimalLifeTypes type;

    public AudioSource source;

    public float affectionTime = 3.0f;
    private float eatStateTimer = 0.0f;

    public Timer timer;

    public int tapToHatchCount;
    /// <summary>
    /// Saved per id. A value from 1 to tapToHatchCount picks the "crackN" attachment shown on the
    /// egg.
    /// </summary>
    private int tapToHatchCounter = 0;
    /// <summary>
    /// Seconds left before another tap may be counted, so at most one tap counts per half second.
    /// </summary>
    private float tapToHatchCooldown = 0.0f;

    public int feedToGrowCount;
    /// <summary>
    /// Meals counted by ChangeStatus(Eat). After each sleep it is compared with feedToGrowCount.
    /// </summary>
    private int feedToGrowCounter = 0;

    [Header("Egg Objects")]
    public SkeletonAnimation eggSpine;

    public AnimationReferenceAsset eggIdle;
    public AnimationReferenceAsset eggHatch;

    private SpineAni eggIdleAni;
    private SpineAni eggHatchAni;

    [Header("Newborn Objects")]
    public SkeletonAnimation newbornSpine;

    public AnimationReferenceAsset newbornAwake;
    public AnimationReferenceAsset newbornEat;
    public AnimationReferenceAsset newbornSleep;
    public AnimationReferenceAsset newbornEatEnd;
    public AnimationReferenceAsset newbornSleepEnd;

    private SpineAni newbornAwakeAni;
    private SpineAni newbornEatAni;
    private SpineAni newbornSleepAni;
    private SpineAni newbornEatEndAni;
    private SpineAni newbornSleepEndAni;

    /// <summary>
    /// The egg or newborn skeleton, whichever matches the current life type; Init activates it and
    /// applies the skin.
    /// </summary>
    private SkeletonAnimation currentSpineObj;

    //Animation controllers
    private SpineAnimationsController eggAnimator;
    private SpineAnimationsController newbornAnimator;

    public float minEatTime;
    public float maxEatTime;
    /// <summary>
    /// Each sleep lasts a random time in this range, chosen in ChangeStatus(Sleep).
    /// </summary>
    public float minSleepTime;
    public float maxSleepTime;

    /// <summary>
    /// Init replaces this with the animal type's enum name, so Spine skins must carry those names.
    /// </summary>
    [SpineSkin] private string skinName = "default";

    public ParticleSystem FXStarExplosion;
    public GameObject prefabFXEgg;

    public MindBubble mindBubble;
    #endregion

    #region private
    /// <summary>
    /// Seconds spent in ShowAffection; when it passes affectionTime the newborn turns hungry.
    /// </summary>
    private float affectionTimer;

    public Hint tapHint;
    /// <summary>
    /// Pop-in factor starting at 0. Update adds 4 per second, so the object reaches full size in
    /// 0.25 s.
    /// </summary>
    private float scale;
    #endregion

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so taps on the timer reach this object only while
        // it is enabled.
        timer.OnTouched += OnTimerTouch;
    }

    private void OnDisable()
    {
        timer.OnTouched -= OnTimerTouch;
    }

    private void OnDestroy()
    {
        World.instance.babyAnimals.Remove(this);
    }

    private void Awake()
    {
        // Paired with the removal in OnDestroy, so babyAnimals holds only live babies.
        World.instance.babyAnimals.Add(this);

        // Hidden at first; Update grows the scale back to 1.
        transform.localScale = Vector3.zero;
    }

    void Start()
    {
        // The Adult branch of Init removes it from this list again.
        World.instance.newborns.Add(this);

        // Replaced below by the saved status once animalData is known.
        this.status = AnimalBabyStatus.Idle;

        // Both controllers must exist before Init runs, because Init and ChangeStatus play
        // animations through them.
        eggAnimator = new SpineAnimationsController(eggSpine);
        eggSpine.Initialize(false);
        InitEggAnimations();

        newbornAnimator = new SpineAnimationsController(newbornSpine);
        newbornSpine.Initialize(false);
        InitNewbornAnimations();

        Vector3 pos = transform.position;
        // Puts the height on the ground line the world derives from depth.
        pos.y = World.instance.GetYFromZ(pos.z);
        transform.position = pos;

        // Fallback when nothing assigned data: a PinkyHeart egg whose id is read from "catNumber".
        if (animalData == null)
        {
            var data = new AnimalData();
            data.Init(AnimalTypes.PinkyHeart, AnimalLifeTypes.Egg);
            data.id = PlayerPrefs.GetInt("catNumber", 0);
            SetAnimalData(data);
        }

        // Keys carry the id, so each baby's progress survives restarts separately.
        tapToHatchCounter = PlayerPrefs.GetInt("tapToHatchCounter" + animalData.id, 0);
        feedToGrowCounter = PlayerPrefs.GetInt("feedToGrowCounter" + animalData.id, 0);

        // On first run the baby starts in CanInteract with status Eat.
        int defaultState = (int) AnimalBabyState.CanInteract;
        this.state = (AnimalBabyState) PlayerPrefs.GetInt("babyState" + animalData.id, defaultState);

        int defaultStatus = (int) AnimalBabyStatus.Eat;
        this.status = (AnimalBabyStatus) PlayerPrefs.GetInt("babyStatus" + animalData.id, defaultStatus);
        Init(animalData);
    }

    public void PlaySound(Sounds sound)
    {
        // The sound enum's int value indexes the list, and one of its clips is picked at random.
        var clips = SoundController.instance.sounds[(int) sound].clips;
        source.PlayOneShot(clips[UnityEngine.Random.Range(0, clips.Length)]);
    }

    void OnTimerTouch()
    {
        World.instance.OpenWatchAdToSpeedUpPopUp(this);
    }

    private void InitEggAnimations()
    {
        eggIdleAni = eggAnimator.AddRef(eggIdle, 0);
        eggHatchAni = eggAnimator.AddRef(eggHatch, 0);
    }

    private void InitNewbornAnimations()
    {
        newbornAwakeAni = eggAnimator.AddRef(newbornAwake, 0);
        newbornEatAni = eggAnimator.AddRef(newbornEat, 0);
        newbornSleepAni = eggAnimator.AddRef(newbornSleep, 0);
        newbornEatEndAni = eggAnimator.AddRef(newbornEatEnd, 0);
        newbornSleepEndAni = eggAnimator.AddRef(newbornSleepEnd, 0);
    }

    public void SetAnimalData(AnimalData _animalData)
    {
        animalData = _animalData;
    }

    /// <summary>
    /// Called again whenever lifeType changes, so every step here must hold for egg, newborn and
    /// adult. It records the life type, shows the matching skeleton with its skin, and ends with
    /// ChangeType.
    /// </summary>
    public void Init(AnimalData _animalData)
    {
        type = _animalData.lifeType;

        eggSpine.gameObject.SetActive(false);
        newbornSpine.gameObject.SetActive(false);

        // None means this animal type was never recorded. The next statement records it, so the
        // appear effect and sound play once per type.
        if (PlayerDataManager.Instance.GetAnimalLifeType(animalData.type) == AnimalLifeTypes.None)
        {
            Instantiate(prefabFXEgg, transform.position, Quaternion.identity);
            SoundController.instance.PlaySound(Sounds.AnimalEggAppear);
        }

        PlayerDataManager.Instance.SetAnimalLifeType(animalData.type, type);
        World.instance.SavePosition(animalData.type.ToString(), transform.position);

        switch (type)
        {
            case AnimalLifeTypes.Egg:
                currentSpineObj = eggSpine;
                eggAnimator.PlayAnimation(eggIdleAni, true, Direction.Neutral);

                string name = "";
                // Restores the cracks after a restart. For example, counter 2 shows "crack2" in
                // the "cracks" slot, while 0 leaves the egg whole.
                if (tapToHatchCounter > 0 && tapToHatchCounter <= tapToHatchCount)
                {
                    name = "crack" + tapToHatchCounter;
                    currentSpineObj.Skeleton.SetAttachment("cracks", name);
                }
                break;
            case AnimalLifeTypes.Newborn:
                string keyBabyType = "babyType" + animalData.id;
                AnimalLifeTypes defaultValue = AnimalLifeTypes.Egg;
                // The saved type is written by ChangeType at the end of Init, so it still reads
                // Egg on the call that hatches the egg. That call plays the affection intro; later
                // loads read Newborn and restore the saved status and state.
                string prefValue = PlayerPrefs.GetString(keyBabyType, defaultValue.ToString());
                if (prefValue != AnimalLifeTypes.Newborn.ToString())
                {
                    ChangeState(AnimalBabyState.ShowAffection);
                    mindBubble.Show(5, 1.5f);
                    PlayStarEffect();
                    ChangeStatus(AnimalBabyStatus.Idle);
                }
                else
                {
                    // Passing the unchanged status replays its animation without counting another
                    // meal.
                    ChangeStatus(status);
                    ChangeState(state);
                }
                World.instance.newbornsHatched.Add(this);
                currentSpineObj = newbornSpine;
                break;
            case AnimalLifeTypes.Adult:
                // When no adult exists yet, the first adult comes with two item-level gifts.
                if (World.instance.animals.Count == 0)
                {
                    PlayerPrefs.SetInt("ToyGiftIndex", 1);
                    World.instance.CreateGift(GiftboxType.ItemLevel, true, transform.position);

                    PlayerPrefs.SetInt("ToyGiftIndex", 2);
                    World.instance.CreateGift(GiftboxType.ItemLevel, true, transform.position);
                }

                World.instance.PortalController.TrySpawnPortalGift(true);

                PlayerPrefs.SetInt("GamesUnlocked", 1);
                World.instance.uiGames.SetActive(true);

                // The adult takes over the same AnimalData with lifeType set to Adult. This baby
                // then leaves the World lists and destroys its own object.
                var animal = Instantiate(World.instance.prefabAnimal, transform.position, Quaternion.identity,
                    World.instance.gameParent).GetComponent<AnimalBehaviour>();
                animalData.lifeType = AnimalLifeTypes.Adult;
                animal.Init(animalData);
                animal.InitStart();
                SoundController.instance.PlaySound(Sounds.AnimalBirthday);
                World.AddNewAnimal(animal.GetComponent<AnimalBehaviour>());

                World.instance.newborns.Remove(this);
                World.instance.newbornsHatched.Remove(this);
                World.instance.ActivateMilkBottleUI();
                Instantiate(World.instance.prefabStarExplode, transform.position, Quaternion.identity);
                Destroy(gameObject);

                break;
        }

        currentSpineObj.gameObject.SetActive(true);
        skinName = animalData.type.ToString();
        currentSpineObj.Skeleton.SetSkin(skinName);
        // Resets the slots to the new skin's setup pose and applies the animation state, so the
        // skin shows at once.
        currentSpineObj.Skeleton.SetSlotsToSetupPose();
        currentSpineObj.AnimationState.Apply(currentSpineObj.Skeleton);

        ChangeType(type);
    }

    /// <summary>
    /// Saves the status, plays its animation and, for Eat and Sleep, sets eatState and
    /// eatStateTimer, which Update counts down to move the cycle on.
    /// </summary>
    public void ChangeStatus(AnimalBabyStatus _status)
    {
        // Init replays the saved status after a restart; a replayed meal is not counted again.
        bool replayed = status == _status;
        status = _status;
        PlayerPrefs.SetInt("babyStatus" + animalData.id, (int) status);

        switch (status)
        {
            case AnimalBabyStatus.Idle:
                switch (type)
                {
                    case AnimalLifeTypes.Egg:
                        eggAnimator.PlayAnimation(eggIdleAni, true, Direction.Neutral);
                        break;
                    case AnimalLifeTypes.Newborn:
                        newbornAnimator.PlayAnimation(newbornAwakeAni, true, Direction.Neutral);
                        break;
                }

                break;
            case AnimalBabyStatus.Eat:
                mindBubble.Show(6);
                SoundController.instance.PlaySound(Sounds.BabyEating);

                if (!replayed)
                {
                    feedToGrowCounter++;
                    PlayerPrefs.SetInt("feedToGrowCounter" + animalData.id, feedToGrowCounter);
                }

                newbornAnimator.PlayAnimation(newbornEatAni, true, Direction.Neutral);
                eatState = AnimalBabyEatState.Eating;
                // The eating phase lasts 6 s; Update then plays the eat-end animation for 2 s.
                eatStateTimer = 6.0f;
                break;
            case AnimalBabyStatus.Sleep:
                // For example, a sleepTime of 10 with a 1.5 s wake animation gives an
                // eatStateTimer of 11.5.
                float sleepTime = UnityEngine.Random.Range(minSleepTime, maxSleepTime);
                newbornAnimator.PlayAnimation(newbornSleepAni, true, Direction.Neutral);
                Spine.TrackEntry wake = newbornAnimator.AddToPlaySequence(newbornSleepEndAni, false,
                    sleepTime, Direction.Neutral);

                eatState = AnimalBabyEatState.Sleep;
                // The state changes once the queued wake animation has played.
                eatStateTimer = sleepTime + wake.Animation.Duration;
                break;
            case AnimalBabyStatus.Hungry:
                mindBubble.Show(0);
                newbornAnimator.PlayAnimation(newbornAwakeAni, true, Direction.Neutral);
                // Hungry brings up the milk bottle UI so the player can feed the baby.
                World.instance.ActivateMilkBottleUI();
                break;
        }
    }

    /// <summary>
    /// For an egg, the first call starts the hatch countdown and saves its start and target times,
    /// and the EggHatching flag stops later calls from restarting it. Later calls rebuild the timer
    /// from the saved target, start time and skipped minutes.
    /// </summary>
    private void ChangeType(AnimalLifeTypes _type, bool resetHatch = false)
    {
        PlayerPrefs.SetString("babyType" + animalData.id, type.ToString());

        switch (_type)
        {
            case AnimalLifeTypes.Egg:
                if (PlayerPrefs.GetInt("EggHatching" + animalData.id, 0) == 0)
                {
                    // 48 hours, that is 172800 seconds.
                    float time = 60 * 60 * 48;
                    // An id past the end of timersEggHatch keeps the 48-hour default. For example,
                    // with 3 entries, id 5 waits 172800 s.
                    if (animalData.id < World.instance.timersEggHatch.Length)
                    {
                        time = World.instance.timersEggHatch[animalData.id];
                    }

                    DateTime now = DateTime.Now;
                    PlayerDataManager.Instance.SetEggStartHatchTime(animalData.id, now);
                    timer.SetTime(now.AddSeconds(time), now);

                    // The invariant culture keeps the saved string the same whatever the device
                    // locale.
                    PlayerPrefs.SetString("Egg" + animalData.id, timer.targetTime.ToString(CultureInfo.InvariantCulture));
                    PlayerPrefs.SetInt("EggHatching" + animalData.id, 1);
                }
                else
                {
                    int skipMinutes = PlayerPrefs.GetInt("EggSkipMinutes" + animalData.id, 0);

                    DateTime targetTime = PlayerDataManager.Instance.GetDateTimeSetting("Egg" + animalData.id);
                    timer.Show();
                    timer.SetSkipMinutes(skipMinutes);

                    timer.SetTime(targetTime, PlayerDataManager.Instance.GetEggStartHatchTime(animalData.id));
                }


                break;
            case AnimalLifeTypes.Newborn:
                timer.Hide();
                World.instance.ActivateMilkBottleUI();
                break;
        }
    }

    /// <summary>
    /// Saves the state. Only a newborn entering CanGrow shows a bubble here, bubble 3.
    /// </summary>
    void ChangeState(AnimalBabyState _state)
    {
        state = _state;
        PlayerPrefs.SetInt("babyState" + animalData.id, (int) state);

        switch (type)
        {
            case AnimalLifeTypes.Newborn:
                switch (state)
                {
                    case AnimalBabyState.CanGrow:
                        mindBubble.Show(3);
                        break;
                }

                break;
        }
    }

    /// <summary>
    /// Egg: while the timer runs and the egg cannot grow, a tap opens the speed-up popup. Once the
    /// egg can grow, each tap plays the crack sound and effect but counts only after the cooldown,
    /// and Update hatches the egg. Newborn: in CanGrow a tap grows it into an adult.
    /// </summary>
    public void OnTouch(TouchInfo _touch)
    {
        switch (type)
        {
            case AnimalLifeTypes.Egg:
                if (!timer.IsDone())
                {
                    if (state != AnimalBabyState.CanGrow)
                    {
                        World.instance.OpenWatchAdToSpeedUpPopUp(this);
                    }
                }

                switch (state)
                {
                    case AnimalBabyState.CanGrow:
                        SoundController.instance.PlaySound(Sounds.EggCrack);
                        Instantiate(prefabFXEgg, transform.position, Quaternion.identity);
                        if (tapToHatchCooldown <= 0.0f)
                        {
                            tapToHatchCooldown = 0.5f;
                            tapToHatchCounter++;
                            PlayerPrefs.SetInt("tapToHatchCounter" + animalData.id, tapToHatchCounter);
                        }

                        break;
                }

                break;
            case AnimalLifeTypes.Newborn:
                if (state == AnimalBabyState.CanGrow)
                {
                    animalData.lifeType = AnimalLifeTypes.Adult;
                    Init(animalData);

                    // The coin gift is given for the first such growth only, tracked by
                    // FirstGiftCoins.
                    if (PlayerPrefs.GetInt("FirstGiftCoins", 0) == 0)
                    {
                        World.instance.CreateGift(GiftboxType.Coins, true, transform.position);
                        PlayerPrefs.SetInt("FirstGiftCoins", 1);
                    }
                }

                break;
        }
    }

    void PlayStarEffect()
    {
        FXStarExplosion.Play();
    }

    /// <summary>
    /// Ends the feeding cycle: None stops the countdown, and the CanGrow bubble asks for the tap
    /// that grows the baby.
    /// </summary>
    void NewbornCanGrow()
    {
        ChangeState(AnimalBabyState.CanGrow);
        ChangeStatus(AnimalBabyStatus.Idle);
        eatState = AnimalBabyEatState.None;
    }

    void Update()
    {
        if (scale < 1)
        {
            scale += Time.deltaTime * 4;
            if (scale >= 1)
            {
                scale = 1;
            }

            transform.localScale = Vector3.one * scale;
        }

        if (tapToHatchCooldown > 0.0f)
        {
            tapToHatchCooldown -= Time.deltaTime;
        }

        switch (type)
        {
            case AnimalLifeTypes.Egg:
                // Checked every frame while the life type is Egg. A finished timer hides itself,
                // plays the hatch animation and lets taps count.
                if (timer.IsDone())
                {
                    timer.Hide();
                    eggJump = eggAnimator.PlayAnimation(eggHatchAni, false, Direction.Neutral);
                    ChangeState(AnimalBabyState.CanGrow);
                }

                if (mindBubble.IsShowing())
                {
                    // Keeps the bubble just above the egg, raised by the mesh height.
                    float sizeMindBubbleOffset = eggSpine.GetComponent<MeshRenderer>().bounds.size.y;
                    mindBubble.transform.localPosition = new Vector3(0, sizeMindBubbleOffset, -3);
                }

                switch (state)
                {
                    case AnimalBabyState.CanGrow:
                        // Restarts the hatch animation each time it completes, so the egg keeps
                        // moving while it waits for taps.
                        if ((eggJump != null) && eggJump.IsComplete)
                        {
                            eggJump = eggAnimator.PlayAnimation(eggHatchAni, false, Direction.Neutral);
                        }

                        string name = "";
                        if (tapToHatchCounter > 0 && tapToHatchCounter <= tapToHatchCount)
                        {
                            name = "crack" + tapToHatchCounter;
                            currentSpineObj.Skeleton.SetAttachment("cracks", name);
                        }

                        // With tapToHatchCount 3, taps one and two only show cracks; the third
                        // shows "crack3" and hatches in the same frame.
                        if (tapToHatchCounter < tapToHatchCount)
                        {
                            break;
                        }

                        SoundController.instance.PlaySound(Sounds.EggHatch);
                        animalData.lifeType = AnimalLifeTypes.Newborn;
                        Init(animalData);

                        if (mindBubble.IsShowing() && mindBubble.bubleType == MindBubbleType.GrowUp)
                        {
                            mindBubble.Hide();
                        }

                        break;
                }

                break;
            case AnimalLifeTypes.Newborn:
                switch (state)
                {
                    case AnimalBabyState.CanInteract:
                        if (mindBubble.IsShowing())
                        {
                            float sizeMindBubbleOffset = newbornSpine.GetComponent<MeshRenderer>().bounds.size.y;
                            mindBubble.transform.localPosition = new Vector3(0, sizeMindBubbleOffset, -3);
                        }

                        // One cycle: Eating for 6 s, EatingEnd for 2 s, then Sleep for sleepTime
                        // plus the wake animation, then Hungry or CanGrow.
                        if (eatState != AnimalBabyEatState.None)
                        {
                            eatStateTimer -= Time.deltaTime;
                        }

                        if (eatStateTimer <= 0.0f)
                        {
                            if (eatState == AnimalBabyEatState.Eating)
                            {
                                newbornAnimator.PlayAnimation(newbornEatEndAni, false, Direction.Neutral);
                                eatState = AnimalBabyEatState.EatingEnd;
                                eatStateTimer = 2.0f;
                            }
                            else if (eatState == AnimalBabyEatState.EatingEnd)
                            {
                                // In tutorial mode sleep is skipped, and the baby can grow after
                                // its first meal.
                                if (World.tutorialMode)
                                {
                                    NewbornCanGrow();
                                }
                                else
                                {
                                    ChangeStatus(AnimalBabyStatus.Sleep);
                                }
                            }
                            else if (eatState == AnimalBabyEatState.Sleep)
                            {
                                // For example, with feedToGrowCount 3 and two meals counted, the
                                // baby turns hungry and must be fed again.
                                if (feedToGrowCounter >= feedToGrowCount)
                                {
                                    NewbornCanGrow();
                                }
                                else
                                {
                                    // The countdown stays stopped until ChangeStatus sets a new
                                    // phase.
                                    eatState = AnimalBabyEatState.None;
                                    ChangeStatus(AnimalBabyStatus.Hungry);
                                }
                            }
                        }

                        break;
                    case AnimalBabyState.ShowAffection:
                        affectionTimer += Time.deltaTime;
                        // After affectionTime seconds (3 by default) the affection intro ends and
                        // the first feeding cycle begins.
                        if (affectionTimer > affectionTime)
                        {
                            ChangeState(AnimalBabyState.CanInteract);
                            ChangeStatus(AnimalBabyStatus.Hungry);
                            World.instance.ActivateMilkBottleUI();
                        }

                        break;
                }

                break;
        }
    }

    /// <summary>
    /// Track entry of the last hatch animation, so Update can tell when to restart it.
    /// </summary>
    private Spine.TrackEntry eggJump;
}
