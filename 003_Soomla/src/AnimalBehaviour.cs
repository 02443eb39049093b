/*
 * Drives one animal in the scene as a state machine over AnimalState. SetState runs OnStateEnd for
 * the old state and OnStateStart for the new one, and Update advances the per-state timers for
 * hunger, waiting, pooping, dizziness and growth. FixedUpdate runs the ground checks and applies
 * walking forces to the 3D Rigidbody. OnTouch starts a drag and releasing the touch throws the
 * body, while collision and trigger callbacks pick new destinations, start dialogs between two
 * animals or land the animal back into walking. Persistent values live in PlayerPrefs keyed by
 * animal id, and the hat image lives under persistentDataPath keyed by type. InitStart must run
 * after Init (or with forceInit) because it reads animalData and the Rigidbody.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using System.Linq;
using System;

public class AnimalBehaviour : MonoBehaviour, ITouchable
{
    /// <summary>
    /// Set to Drop when a drag is released, and reset to None when walking, dizziness or a new drag
    /// starts.
    /// </summary>
    public InteractionTypes interact_type     = InteractionTypes.None;
    public bool isAnimationBaked;
    public GameObject[] prefabsBakedAnimations;
    public GameObject spineAnimationGO;

    public CircleCollider2D touchableCollider;

    public int bedSeat;

    /// <summary>
    /// Bounds in seconds for the random countdown to the next trash drop; the countdown is redrawn
    /// in InitStart and after each CreateTrash.
    /// </summary>
    public float trashTimeMin, trashTimeMax;
    private float trashTimer;
    /// <summary>
    /// Counts finished meals. Once it reaches 3, the next SetState resets it and forces a poop.
    /// </summary>
    private int trashFeedTimes;
    private float babyHungerTime, babyHungerTimer;
    /// <summary>
    /// Baby meal count, saved per animal id in PlayerPrefs. Once it reaches babyFeedCount, ending a
    /// meal calls mindBubble.Show with 3.
    /// </summary>
    private int babyFeedCounter;
    public float minBabyEatTime = 30f, maxBabyEatTime = 90f;
    private int babyFeedCount = 3;
    private float adultHungerTime, adultHungerTimer;
    public float minAdultEatTime = 90f, maxAdultEatTime = 180f;
    private bool resetHungerTimer;

    public float maxThrowVelocity = 12f;

    public AudioSource source;

    public SkeletonAnimation skeletonAnimation;
    public float moveForce = 1f, moveDrag = 5f;
    public float draggingMass = 0.1f, dragingDrag = 100f, dragingAngularDrag = 1f;
    public bool isGrounded;
    /// <summary>
    /// Counts down in Walking and Dizzy. While it is above zero, OnCollisionEnter ignores bounds
    /// and animal hits. It is set to the full, half, a third of or zero of ignoreCollisionTime,
    /// depending on the state or trigger event.
    /// </summary>
    private float ignoreCollisionTimer = 10f;
    public float ignoreCollisionTime = 10f;
    public float growUpTimer;
    private bool canGrow;

    public float affectionTime = 2f;
    public float smoothTime = 0.2f;

    public GameObject spineObject;
    public GameObject debugPrefab;

    public bool interestedInBall;

    [HideInInspector]
    public AnimalState state { get; private set; }

    [HideInInspector]
    public Rigidbody rb;
    public ToyBase activeToy;
    public Rigidbody2D rb2d;
    public PhysicMaterial pMat;
    public PhysicsMaterial2D pMat2D;
    public PhysicsMaterial2D pMat2DSlide;
    [HideInInspector]
    public SpineAnimationsController animController;
    public AnimalAnimationsList animList;
    public bool selfSleep;
    public SphereCollider sphereCollider;
    public CircleCollider2D myCollider2D;
    public BoxCollider2D boxCollider2D;

    [HideInInspector]
    public Vector2 destination, start, lastPos;
    private float timer, waitTime;

    [HideInInspector]
    public float communicateMin = 2.5f, communicateMax = 5f;
    /// <summary>
    /// Pooping lasts poopTime seconds. A hungry adult waits hungryWaitTime plus hungerDisplayTime
    /// for food before walking off.
    /// </summary>
    private float poopTime = 2f, hungryWaitTime = 5f;
    private float poopTimer;
    private float hungerDisplayTime;
    private float hungryWaitTimer;
    private bool checkForObjectsInPath;
    /// <summary>
    /// Rigidbody mass and drag captured in InitStart; the mass is restored when a drag ends.
    /// </summary>
    private float defaultMass, defaultDrag;

    private float minCommunicateAngle = 30f;
    private float maxCommunicateAngle = 150f;

    private List<SpineAni> idleNonInteractiveAni;

    public CoolDownTimer coolDownTimer;

    private GameObject dragObj;
    private Dragging dragging;

    [HideInInspector]
    public TouchInfo touch;

    public bool playingJumper;
    private float babyScale;
    public MindBubble mindBubble;

    [HideInInspector]
    public AnimalData animalData;
    public AnimalTypes initAs;
    public AnimalLifeTypes lifeType;
    public UnicornType unicornType;

    public bool forceInit;

    private bool physics2D;

    private AnimalCommunicateTypes communicationType;

    [HideInInspector]
    public bool isRagdoll;
    public PhysicMaterial pMatRagdoll;

    [HideInInspector]
    public bool delayFrame;

    private float affectionTimer;

    public float jumpHeight;
    [HideInInspector]
    public float jumpTime;
    public Vector3 startPos;

    private Vector3 smoothVelocity;
    private float smoothAngleVelocity;
    /// <summary>
    /// rotVal is the SmoothDampAngle velocity used while righting after physics. lastZ is the body
    /// z from the last FixedUpdate and is used to pin z when a ragdoll hits the bottom.
    /// </summary>
    private float rotVal, lastZ;

    [HideInInspector]
    public GameObject machinePod;

    [HideInInspector]
    public ToyBase toy;
    [HideInInspector]
    public float runForce;
    [HideInInspector]
    public float communicateTimer;

    private Machine machine;

    /// <summary>
    /// Cached in Awake from the original SphereCollider, so the 3D or 2D collider can be rebuilt at
    /// the same size after Toggle2DPhysics destroys it.
    /// </summary>
    private float colliderRadius;
    private Vector3 colliderCenter;

    private void Awake()
    {
        colliderCenter = sphereCollider.center;
        colliderRadius = sphereCollider.radius;
    }

    public AnimalJumpState jumpState;
    public Spine.TrackEntry trackEntry;

    public BedSeatData bedData;

    public Vector3 beginPos;

    public AnimalBedState animalBedState;

    #region Main Methods

    /// <summary>
    /// Picks one clip at random from the set registered in SoundController for this enum value.
    /// Integer Random.Range excludes the upper bound, so every index from 0 to Length-1 can come
    /// up.
    /// </summary>
    public void PlaySound(Sounds sound)
    {
        var audioClips = SoundController.instance.sounds[(int)sound].clips;

        source.PlayOneShot(audioClips[UnityEngine.Random.Range(0, audioClips.Length)]);
    }

    //For Postcards Section
    public GameObject hat;
    public Material matPostcard;
    [HideInInspector]
    public Material hatMaterial;
    public GameObject receiveHatFX;

    /// <summary>
    /// Applies the loaded hatMaterial to the hat mesh and shows it. LoadHat calls this once the
    /// file-backed material exists.
    /// </summary>
    public void ShowHat()
    {
        hat.GetComponentInChildren<MeshRenderer>().sharedMaterial = hatMaterial;
        hat.SetActive(true);
    }

    /// <summary>
    /// Clears the material, hides the hat and deletes the saved image, so a later LoadHat or
    /// DoesHatExist finds nothing. The file is named by animal type, so every animal of one type
    /// shares it.
    /// </summary>
    public void RemoveHat()
    {
        hat.GetComponentInChildren<MeshRenderer>(true).sharedMaterial = null;
        hat.SetActive(false);

        hatMaterial = null;

        string originDest = Application.persistentDataPath + "/Hat" + animalData.type.ToString() + ".png";

        if (System.IO.File.Exists(originDest))
        {
            System.IO.File.Delete(originDest);
        }
    }

    /// <summary>
    /// Also decides, in OnStateStart for Eating, which eating start animation plays.
    /// </summary>
    public bool DoesHatExist()
    {
        return System.IO.File.Exists(Application.persistentDataPath + "/Hat" + animalData.type.ToString() + ".png") ? true : false;
    }

    private bool slide = false;

    /// <summary>
    /// Switches between the 3D set (Rigidbody, SphereCollider) and the 2D set (Rigidbody2D,
    /// CircleCollider2D). DestroyImmediate makes Unity's null check on the fields true at once, so
    /// Update2DToggle at the end of this call sees them gone and adds the other set. Calling with
    /// the current mode only stores slide, which takes effect at the next 2D rebuild.
    /// </summary>
    public void Toggle2DPhysics(bool enable, bool slide = false)
    {
        this.slide = slide;

        if (enable)
        {
            if (!physics2D)
            {
                DestroyImmediate(rb);
                DestroyImmediate(sphereCollider);
                physics2D = true;
            }
        }
        else
        {
            if (physics2D)
            {
                DestroyImmediate(rb2d);
                if (myCollider2D != null)
                    DestroyImmediate(myCollider2D);

                if (boxCollider2D != null)
                    DestroyImmediate(boxCollider2D);

                physics2D = false;
            }
        }

        Update2DToggle();
    }

    /// <summary>
    /// Each call replaces bedData with a fresh record for the given seat.
    /// </summary>
    public void InitBedSeatData(int _seat, bool _showTimer, bool _enterOnCollision)
    {
        bedData = new BedSeatData(_seat, _showTimer, _enterOnCollision);
    }

    /// <summary>
    /// Sets up runtime state after Init. It grabs the Rigidbody, snaps y to the ground height for
    /// the current z, starts the trash countdown and records the default mass and drag. With
    /// forceInit it builds AnimalData from initAs and lifeType itself, taking the id from a
    /// PlayerPrefs counter.
    /// </summary>
    public void InitStart()
    {
        interact_type = InteractionTypes.None;
        rb = GetComponent<Rigidbody>();
        Vector3 pos = transform.position;
        pos.y = World.instance.GetYFromZ(pos.z);
        transform.position = pos;
        trashTimer = UnityEngine.Random.Range(trashTimeMin, trashTimeMax);
        defaultMass = rb.mass;
        defaultDrag = rb.drag;

        if (forceInit)
        {
            animalData = new AnimalData();
            animalData.Init(initAs, lifeType);
            animalData.id = PlayerPrefs.GetInt(initAs.ToString() + "Number", 0);
            if (animalData != null)
            {
                Init(animalData);
            }
        }
        // A baby starts at 80% scale (ScaleBy(-20)). Update grows it back to 100% once canGrow is
        // set.
        switch (animalData.lifeType)
        {
            case AnimalLifeTypes.Baby:
                babyScale = -20;
                ScaleBy(-20);
                break;
            case AnimalLifeTypes.Adult:
                babyScale = 0;
                ScaleBy(0);
                break;
        }

        // The flag is stored per animal id, so only the first InitStart for that id opens with
        // ShowAffection; later ones start in Waiting.
        if (PlayerPrefs.GetInt("animalId " + animalData.id + "_first_time_appear", 0) == 0)
        {
            SetState(AnimalState.ShowAffection);
            PlayerPrefs.SetInt("animalId " + animalData.id + "_first_time_appear", 1);
        }

        else
        {
            SetState(AnimalState.Waiting);
        }
        // Hunger countdowns are drawn once here. Update redraws them each time a hunger bubble is
        // shown.
        if (animalData.lifeType == AnimalLifeTypes.Baby)
        {
            babyFeedCounter = PlayerPrefs.GetInt("babyFeedCounter" + animalData.id, 0);
            babyHungerTime = UnityEngine.Random.Range(minBabyEatTime, maxBabyEatTime);
        }
        else
        {
            adultHungerTime = UnityEngine.Random.Range(minAdultEatTime, maxAdultEatTime);
        }
        LoadHat();
    }

    /// <summary>
    /// Restores a saved hat. LoadImage resizes the 2x2 placeholder texture to the size of the PNG.
    /// The material is an instantiated copy of matPostcard, so setting its texture leaves the
    /// shared asset unchanged.
    /// </summary>
    private void LoadHat()
    {
        string originDest = Application.persistentDataPath + "/Hat" + animalData.type.ToString() + ".png";

        if (System.IO.File.Exists(originDest))
        {
            byte[] bytes = System.IO.File.ReadAllBytes(originDest);
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(bytes);

            hatMaterial = Instantiate(matPostcard);
            hatMaterial.mainTexture = texture;

            ShowHat();
        }
    }

    public void ShowHatReceiveFX()
    {
        if (receiveHatFX != null)
        {
            receiveHatFX.SetActive(true);
        }
    }

    /// <summary>
    /// Binds the animal data and builds the visuals. On the Spine path, the skeleton is taken from
    /// World.instance.skeletons at the type's enum value minus one, the skin named after the type
    /// is applied, and the idle and neutral loops start. On the baked path, the prefab at the raw
    /// enum value is spawned as a child half a unit down, and InitAnimations is not called; that is
    /// why the play helpers below return early when isAnimationBaked.
    /// </summary>
    public void Init(AnimalData _animalData)
    {
        animalData = _animalData;
        initAs = _animalData.type;

        if (!isAnimationBaked)
        {
            skeletonAnimation.skeleton = World.instance.skeletons[(int)animalData.type - 1];
            skeletonAnimation.Initialize(false);
            var skinName = animalData.type.ToString();
            skeletonAnimation.Skeleton.SetSkin(skinName);
            skeletonAnimation.Skeleton.SetSlotsToSetupPose();
            skeletonAnimation.AnimationState.Apply(skeletonAnimation.Skeleton);

            InitAnimations();

            animController.PlayAnimation(animList.Idle, true);
            animController.PlayAnimation(animList.Neutral, true);
        }
        else
        {
            GameObject baked_anim = Instantiate(prefabsBakedAnimations[(int)initAs], transform);
            baked_anim.transform.localPosition = new Vector3(0, -.5f, 0f);
        }
    }

    /// <summary>
    /// Sets a uniform scale of 1 + percent/100. For example, -20 gives 0.8 and 0 gives 1. The value
    /// is absolute, not added to the current scale.
    /// </summary>
    private void ScaleBy(float _percent)
    {
        var addedScaleValue = 1f;
        var scaleValue = addedScaleValue / 100f * _percent;
        addedScaleValue += scaleValue;
        transform.localScale = new Vector3(addedScaleValue, addedScaleValue, addedScaleValue);
    }

    private void InitAnimations()
    {
        animController = animList.Init();
    }

    #endregion
    #region Animal Methods

    /// <summary>
    /// Refuses only while the mind bubble is up and the animal is in PhysicsTakeOver or Talking.
    /// BeginCommunication checks both animals with it.
    /// </summary>
    public bool CanInteract()
    {
        var result = true;

        if (mindBubble.IsShowing() && (state == AnimalState.PhysicsTakeOver || state == AnimalState.Talking))
        {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// The result depends only on the per-object cooldown, and any showing bubble is hidden
    /// whatever the result.
    /// </summary>
    public bool CanUseObject(GameObject _obj)
    {
        var result = true;

        if (!coolDownTimer.IsCoolDownCompleteForObject(_obj))
        {
            result = false;
        }

        if (mindBubble.IsShowing())
        {
            mindBubble.Hide();
        }

        return result;
    }

    /// <summary>
    /// Stores the toy, resets rotation, and stops gravity and motion before entering InToy. A swipe
    /// seen in Update later asks the toy to release the animal.
    /// </summary>
    public void UseToy(ToyBase _toy)
    {
        toy = _toy;
        rb.transform.rotation = Quaternion.identity;
        rb.useGravity = false;
        rb.velocity = Vector3.zero;
        SetState(AnimalState.InToy);
    }

    /// <summary>
    /// Moves the animal into a pod: motion stops, the z angle is zeroed, and the body becomes a
    /// kinematic trigger. When the animal leaves InPod, OnStateEnd only turns isTrigger back off.
    /// </summary>
    public void PutInside(Vector3 dest)
    {
        mindBubble.Hide();
        rb.velocity = Vector3.zero;
        transform.position = dest;
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0f);
        SetState(AnimalState.InPod);
        rb.isKinematic = true;
        rb.useGravity = false;
        sphereCollider.isTrigger = true;

    }

    /// <summary>
    /// Clears ragdoll mode, which also refreezes all rotation, then makes the body kinematic and
    /// levels the z angle. It does not change state.
    /// </summary>
    public void Sleep()
    {
        DisableRagdoll();
        rb.isKinematic = true;
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0f);
    }

    /// <summary>
    /// Frees rotation about x and y while z rotation and z position stay frozen, and swaps in the
    /// ragdoll physics material. DisableRotation reverses both.
    /// </summary>
    public void EnableRotation()
    {
        rb.constraints = RigidbodyConstraints.None | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionZ;
        sphereCollider.sharedMaterial = pMatRagdoll;
    }

    public void DisableRotation()
    {
        rb.constraints = RigidbodyConstraints.None | RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
        sphereCollider.sharedMaterial = pMat;
    }

    /// <summary>
    /// Makes the body dynamic with gravity and collisions. A drag release calls it.
    /// </summary>
    public void EnableRagdoll()
    {
        rb.isKinematic = false;
        rb.detectCollisions = true;
        rb.useGravity = true;
    }

    public void DisableRagdoll()
    {
        rb.constraints = RigidbodyConstraints.None | RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
        isRagdoll = false;
    }

    /// <summary>
    /// Called each FixedUpdate while Dragging. The touch is mapped to world space, lowered half a
    /// unit and kept on the animal's z, and velocity is set to 20 times the gap. With a 0.02 s
    /// fixed step this closes 40% of the gap per step, so the animal trails the finger instead of
    /// jumping to it.
    /// </summary>
    public void UpdatePosition()
    {
        Vector3 touchPos = new Vector3(touch.touch.position.x, touch.touch.position.y, 0f);

        touchPos = World.instance.gameCamera.ScreenToWorldPoint(touchPos);
        touchPos.y -= .5f;
        touchPos.z = transform.position.z;
        Vector3 direction = touchPos - transform.position;

        rb.velocity = direction * 20f;
    }

    /// <summary>
    /// Drops trash at the animal: it records a TrashData, saves the list, and spawns the prefab one
    /// second later. When World.instance.CanAddTrash is false it returns without resetting
    /// trashTimer, so Waiting retries every frame.
    /// </summary>
    public void CreateTrash(bool forcePoop = false, bool forceCoin = false)
    {
        if (!World.instance.CanAddTrash)
            return;

        // The random pick skips index 3, which only forceCoin chooses. With six prefabs, Range(0,
        // 5) gives 0 to 4, and 3 or 4 shift to 4 or 5. forcePoop always gives 0.
        int type = forcePoop ? 0 : UnityEngine.Random.Range(0, World.instance.prefabsTrash.Length - 1);
        if (type >= 3)
        {
            type++;
        }
        if (forceCoin)
        {
            type = 3;
        }

        // The trash is placed slightly forward on z, forceCoin pulls it 0.5 back, and y follows
        // the ground height for that z.
        Vector3 pos = transform.position + Vector3.forward * 0.05f;

        if (forceCoin)
        {
            pos.z -= .5f;
        }

        pos.y = World.instance.GetYFromZ(pos.z);

        // Inside the x band from -60 to -40, y is random between 0.24 and 1.25 instead of the
        // ground height.
        if (pos.x >= -60f && pos.x <= -40f)
        {
            pos.y = UnityEngine.Random.Range(0.24f, 1.25f);
            pos.z = World.instance.GetYFromZ(pos.z);
        }

        // Type 0 also switches the animal to Pooping and places the trash one unit further along
        // z.
        if (forcePoop || type == 0)
        {
            SetState(AnimalState.Pooping);
            pos.z++;
            pos.y = World.instance.GetYFromZ(pos.z);
        }

        // The last argument is the amount, cast to byte. It is coinsAfterSleep for this id when
        // forceCoin is set without selfSleep, and 1 otherwise.
        TrashData newTrash = new TrashData(pos.x, pos.z, (byte)type, ((forceCoin && !selfSleep) ? (byte)World.instance.coinsAfterSleep[animalData.id] : (byte)1));
        trashTimer = UnityEngine.Random.Range(trashTimeMin, trashTimeMax);

        World.instance.listTrash.list.Add(newTrash);
        World.instance.SaveTrash();

        // The record is saved at once, but the scene object comes from this coroutine, which Unity
        // stops if this object is deactivated or destroyed within the second.
        StartCoroutine(DelayAction(1f, () =>
        {
            GameObject _trash = Instantiate(World.instance.prefabsTrash[type], pos, Quaternion.identity, World.instance.gameParent);
            TrashBehaviour _trashBehaviour = _trash.GetComponent<TrashBehaviour>();
            _trashBehaviour.trashData = newTrash;
        }));
    }

    /// <summary>
    /// Waits the given seconds, then runs the action; a null action is skipped.
    /// </summary>
    private IEnumerator DelayAction(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        action?.Invoke();
    }

    /// <summary>
    /// Rebuilds the physics components only when both rigidbodies are gone, which is the case right
    /// after Toggle2DPhysics destroys one set. It also runs every Update, where both checks fail
    /// while a body exists. The 3D body is rebuilt kinematic, with all rotation and the z position
    /// frozen, using the center and radius cached in Awake. The 2D circle is offset up by its
    /// radius.
    /// </summary>
    private void Update2DToggle()
    {
        if (rb2d == null && rb == null)
        {
            if (physics2D)
            {
                rb2d = this.gameObject.AddComponent<Rigidbody2D>();
                rb2d.angularDrag = 0f;
                rb2d.drag = 0f;
                rb2d.interpolation = RigidbodyInterpolation2D.Interpolate;


                myCollider2D = this.gameObject.AddComponent<CircleCollider2D>();
                myCollider2D.offset = Vector2.up * colliderRadius;
                myCollider2D.radius = colliderRadius;
                myCollider2D.sharedMaterial = slide ? pMat2DSlide : pMat2D;
            }
            else
            {
                rb = this.gameObject.AddComponent<Rigidbody>();
                rb.angularDrag = 0f;
                rb.isKinematic = true;
                rb.interpolation = RigidbodyInterpolation.Interpolate;
                rb.constraints = RigidbodyConstraints.None | RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
                sphereCollider = this.gameObject.AddComponent<SphereCollider>();
                sphereCollider.center = colliderCenter;
                sphereCollider.radius = colliderRadius;
                sphereCollider.sharedMaterial = pMat;
            }
        }
    }

    void Update()
    {
        // A dialog started by this animal's collision advances here each frame.
        if (dialog != null)
        {
            dialog.Update();
        }

        // While dragging within 128 pixels of a screen edge, the camera scrolls toward that edge
        // at up to 16 units per second, scaled by how far the touch is into the band. For example,
        // a touch at Screen.width - 64 gives edgeFactor 0.5, or 8 units per second.
        if (state == AnimalState.Dragging)
        {
            if (touch.touch.position.x > Screen.width - 128f)
            {
                float edgeFactor = (touch.touch.position.x - (Screen.width - 128f)) / 128f;
                
                World.instance.camMovement.MovePosition(Time.deltaTime * 16f * edgeFactor);
            }
            else if(touch.touch.position.x < 128f)
            {
                float edgeFactor = (128f - touch.touch.position.x) / 128f;
                
                World.instance.camMovement.MovePosition(-Time.deltaTime * 16f * edgeFactor);
            }
        }

        // A swipe while in a toy ends the toy ride. touch is cleared so this fires only once.
        if (state == AnimalState.InToy && touch != null && touch.gesture == TouchGesture.Swipe)
        {
            toy.jump = false;
            toy.BeginRemove();
            touch = null;
        }
        // An animal that falls below y -100 is put back at x 0, z 1 on the ground.
        if (transform.position.y < -100)
        {
            Vector3 newPos = Vector3.forward * 1f;
            newPos.y = World.instance.GetYFromZ(newPos.z);
            transform.position = newPos;
        }
        if (animalData.lifeType == AnimalLifeTypes.Baby)
        {

            // A baby's hunger bubble waits while the animal is in a pod, a toy, PhysicsTakeOver or
            // Sleeping. The timer keeps running, so the bubble appears on the first frame a free
            // state allows.
            babyHungerTimer += Time.deltaTime;

            if (babyHungerTimer >= babyHungerTime)
            {
                if (state != AnimalState.InPod && state != AnimalState.InToy && state != AnimalState.PhysicsTakeOver && state != AnimalState.Sleeping)
                {
                    mindBubble.Show(1, 0f, false);
                    babyHungerTimer = 0f;
                    babyHungerTime = UnityEngine.Random.Range(minBabyEatTime, maxBabyEatTime);
                }
            }
            // Growth adds 10 percentage points per second, so from -20 it takes two seconds to
            // reach full size. At 0, lifeType becomes Adult in animalData too, so later frames
            // take the adult branch and growth stops even though canGrow stays set.
            if (canGrow)
            {
                babyScale += Time.deltaTime * 10f;
                ScaleBy(babyScale);
                if (babyScale >= 0)
                {
                    babyScale = 0;
                    lifeType = AnimalLifeTypes.Adult;
                    PlayerPrefs.SetInt("GamesUnlocked", 1);
                    World.instance.uiGames.SetActive(true);
                    animalData.lifeType = lifeType;
                    PlayerDataManager.Instance.SetAnimalLifeType(animalData.type, lifeType);
                    Instantiate(World.instance.prefabStarExplode, transform.position, Quaternion.identity);
                }
            }
        }
        else
        {
            // Adults get hungry only while walking or waiting. hungerDisplayTime is an integer
            // from 5 to 9, so the food wait is 10 to 14 seconds. It must be set before SetState,
            // because OnStateStart reads it.
            adultHungerTimer += Time.deltaTime;
            if (adultHungerTimer >= adultHungerTime)
            {
                if (state == AnimalState.Walking || state == AnimalState.Waiting)
                {
                    hungerDisplayTime= UnityEngine.Random.Range(5,10);
                    mindBubble.Show(1, 0f, false);
                    adultHungerTime = UnityEngine.Random.Range(minAdultEatTime, maxAdultEatTime);
                    adultHungerTimer = 0f;
                    SetState(AnimalState.WaitingForFood);
                }
            }
        }
        Update2DToggle();

        // trashTimer counts down in every state but is only acted on in Waiting.
        if (trashTimer > 0)
        {
            trashTimer -= Time.deltaTime;
        }

        // A ball closer than 4 units with interest time left pulls a waiting or walking animal
        // into Walking. While the animal is interested, its destination follows the ball's x and z
        // every frame.
        if (!interestedInBall)
        {
            if ((state == AnimalState.Waiting || state == AnimalState.Walking) && World.instance.ball != null && World.instance.ball.interestTimer > 0 && Vector3.Distance(World.instance.ball.transform.position, transform.position) < 4)
            {
                SetWalkstate();
                interestedInBall = true;
            }
        }
        else
        {
            if (World.instance.ball.interestTimer <= 0 || Vector3.Distance(World.instance.ball.transform.position, transform.position) >= 4)
            {
                interestedInBall = false;
            }
            else
            {
                Vector2 currentPos = new Vector2(transform.position.x, transform.position.z);
                Vector3 toOldDestination = destination - currentPos;
                destination = new Vector2(World.instance.ball.transform.position.x, World.instance.ball.transform.position.z);
                Vector3 toNewDestination = destination - currentPos;

                // The walk animation is flipped only when the sign of the x direction to the
                // target changes, so it does not restart every frame.
                if ((toOldDestination.x > 0) != (toNewDestination.x > 0))
                {
                    if (toNewDestination.x < 0)
                    {
                        PlayAnimation(animList.WalkLeft, Direction.Left);
                    }
                    else
                    {
                        PlayAnimation(animList.WalkLeft, Direction.Right);
                    }
                }
            }
        }
        // Walking and Dizzy end on arriving within 0.3 units or when the speed is almost zero,
        // then pick Walking or Waiting at even odds.
        if (state == AnimalState.Walking || state == AnimalState.Dizzy)
        {
            if (ignoreCollisionTimer >= 0)
            {
                ignoreCollisionTimer -= Time.deltaTime;
            }
            // destination.y holds a world z, so it is compared against transform.position.z.
            Vector3 distVec = destination;
            distVec.x -= transform.position.x;
            distVec.y -= transform.position.z;

            if (distVec.magnitude <= 0.3f || rb.velocity.magnitude <= 0.01f)
            {
                selectRandomState(new AnimalState[] { AnimalState.Walking, AnimalState.Waiting });
            }
        }
        switch (state)
        {
            // If no food arrives before hungryWaitTimer runs out, the animal walks off, and
            // OnStateEnd hides the bubble.
            case AnimalState.WaitingForFood:
                hungryWaitTimer -= Time.deltaTime;
                if (hungryWaitTimer <= 0)
                {
                    SetWalkstate();
                }
                break;
            case AnimalState.ShowAffection:
                affectionTimer += Time.deltaTime;
                if(affectionTimer >= affectionTime)
                {
                    SetState(AnimalState.Waiting);
                }
                break;
            case AnimalState.Pooping:
                poopTimer += Time.deltaTime;
                if (poopTimer >= poopTime)
                {
                    SetWalkstate();
                    poopTimer = 0;
                }
                break;
            // Waiting lasts the 1 to 3 seconds drawn on entry and then always turns into Walking.
            // An expired trash countdown drops trash while the animal waits.
            case AnimalState.Waiting:
                timer += Time.deltaTime;
                if (timer >= waitTime)
                {
                    selectRandomState(new AnimalState[] { AnimalState.Walking });
                }

                if (trashTimer <= 0f)
                {
                    CreateTrash();
                }

                break;
            // When the finger lifts, the body is thrown: physics comes back on, the mass is
            // restored, and the speed is capped at maxThrowVelocity with its direction kept, so 20
            // becomes 12 with the default. World is told about the release before touch is
            // cleared, because OnAnimalRelease receives the touch.
            case AnimalState.Dragging:
                if (touch.touch.phase == TouchPhase.Ended)
                {
                    EnableRagdoll();
                    rb.mass = defaultMass;
                    interact_type = InteractionTypes.Drop;
                    Vector3 vel = rb.velocity;
                    rb.velocity = vel.normalized * Mathf.Min(vel.magnitude, maxThrowVelocity);
                    rb.useGravity = true;
                    SetState(AnimalState.GetBackUp);
                    World.OnAnimalRelease(this, touch);

                    touch = null;
                    World.instance.isDraggingObject = false; 
                    World.instance.draggingObject = null;
                }
                break;
            // GetBackUp ends here only on an exact zero velocity; OnCollisionStay also ends it on
            // touching the bottom.
            case AnimalState.GetBackUp:
                if (rb.velocity == Vector3.zero)
                {
                    SetWalkstate();
                }
                break;
            // Eating ends when the EatEnd entry tracked in OnStateStart completes. With baked
            // animation nothing is tracked, so this check is skipped.
            case AnimalState.Eating:
                if (!isAnimationBaked)
                {
                    if (animController.trackableEntry != null)
                    {
                        
                        if (animController.trackableEntry.IsComplete)
                        {
                            ResetTrack(animList.TrackEat);
                            animController.trackableEntry = null;
                            SetWalkstate();
                        }
                    }
                }
                break;
            // StopForFood holds for the waitTime last drawn by Waiting, because entering it only
            // resets timer.
            case AnimalState.StopForFood:
                timer += Time.deltaTime;
                if (timer >= waitTime)
                {
                    timer = 0;
                    selectRandomState(new AnimalState[] { AnimalState.Walking});
                }
                break;
            // Dizzy starts with timer between 0 and 1.5, so it lasts 3.5 to 5 seconds unless the
            // arrival check above ends it first.
            case AnimalState.Dizzy:
                timer += Time.deltaTime;
                if (timer >= 5)
                {
                    timer = 0;
                    selectRandomState(new AnimalState[] { AnimalState.Walking});
                }
                break;
        }
        CheckForWalkStuck();
    }

    void FixedUpdate()
    {
        if(sphereCollider != null && !isRagdoll)
        {
            // The ground test overlaps a sphere at the scaled collider center, nudged 0.02 down,
            // with the scaled radius. Drag is moveDrag on the ground and 0 in the air, so throws
            // and falls are not slowed.
            Vector3 pos = transform.position + sphereCollider.center * transform.localScale.x + Vector3.down * 0.02f;
            float dist = sphereCollider.radius * transform.localScale.x;
            isGrounded = Physics.OverlapSphere(pos, dist, World.instance.groundMask).Length > 0;
            rb.drag = isGrounded ? moveDrag : 0f;
        }
        else
        {
            isGrounded = false;
        }
        
        switch (state)
        {
            // Walking pushes toward the destination on the ground plane only while grounded, at
            // the runForce chosen on entry. It then keeps z between -5 and 3.
            case AnimalState.Walking:
                Vector3 vecDist = new Vector3(destination.x, 0f, destination.y);
                vecDist.x -= transform.position.x;
                vecDist.z -= transform.position.z;
                vecDist = vecDist.normalized;

                lastPos = new Vector2(transform.position.x, transform.position.z);

                if (isGrounded)
                {
                    rb.AddForce(vecDist * runForce, ForceMode.Force);
                }

                float z = Mathf.Clamp(rb.position.z, -5f, 3f);
                rb.transform.position = new Vector3(rb.position.x, rb.position.y, z);
                
                break;
            case AnimalState.Dragging:
                UpdatePosition();
                break;
            // After physics has flung the animal, delayFrame skips one step. Once the body is
            // nearly still, the z angle is damped toward 0. When Mathf.DeltaAngle to 0 drops below
            // 1, rotation is frozen again, the body is snapped upright and walking resumes.
            case AnimalState.PhysicsTakeOver:
                if (delayFrame)
                {
                    delayFrame = false;
                    return;
                }
                if (rb.velocity.magnitude <= 0.02f)
                {
                    rb.angularVelocity = Vector3.zero;
                    transform.eulerAngles = new Vector3(0f, 0f, Mathf.SmoothDampAngle(transform.eulerAngles.z, 0f, ref rotVal, .01f));
                    if (Mathf.DeltaAngle(transform.eulerAngles.z, 0f) < 1f)
                    {
                        DisableRotation();
                        transform.rotation = Quaternion.identity;
                        SetWalkstate();
                    }
                }
                break;
            case AnimalState.Dizzy:
                vecDist = new Vector3(destination.x, 0f, destination.y);
                vecDist.x -= transform.position.x;
                vecDist.z -= transform.position.z;
                vecDist = vecDist.normalized;

                lastPos = transform.position;

                if (isGrounded)
                {
                    rb.AddForce(vecDist * runForce, ForceMode.Force);
                }
                break;
            case AnimalState.MidAir:
                break;
        }
        
        // lastZ is refreshed after the state logic, so collision callbacks see the z from the last
        // physics step.
        if (rb != null)
        {
            lastZ = rb.position.z;
        }
        
    }

    /// <summary>
    /// These wrappers do nothing when isAnimationBaked, because animController is only built for
    /// Spine animals.
    /// </summary>
    public void PlayRandomAnimation(List<SpineAni> ani, Direction dir = Direction.Neutral)
    {
        if (isAnimationBaked)
            return;

        animController.PlayRandomAnimation(ani, true, dir);
    }

    public void PlayAnimation(SpineAni ani, Direction dir = Direction.Neutral)
    {
        if (isAnimationBaked)
            return;

        animController.PlayAnimation(ani, true, dir);
    }

    public void ResetTrack(SpineTrack track)
    {
        if (isAnimationBaked)
            return;

        animController.ResetTrack(track);
    }

    #endregion
    /// <summary>
    /// The order matters. OnStateEnd sees the outgoing state, OnStateStart runs while state still
    /// holds the old value, and only then is state updated. The meal count is cleared before
    /// CreateTrash(true), because that call enters Pooping through SetState again and would
    /// otherwise repeat.
    /// </summary>
    public void SetState(AnimalState _state)
    {
        OnStateEnd(state);
        OnStateStart(_state, state);
        state = _state;
        if (trashFeedTimes >= 3)
        {
            trashFeedTimes = 0;
            CreateTrash(true);
        }
    }

    /// <summary>
    /// Undoes what the outgoing state set up; several states that made the body kinematic turn that
    /// off here. Ending Eating counts a meal toward trash and, for a baby fed babyFeedCount times,
    /// calls mindBubble.Show with 3.
    /// </summary>
    private void OnStateEnd(AnimalState oldState)
    {
        switch (oldState)
        {
            case AnimalState.WaitingForFood:
                mindBubble.Hide();
                hungryWaitTimer = 0f;
                rb.isKinematic = false;
                break;
            case AnimalState.Talking:
                rb.isKinematic = false;
                ignoreCollisionTimer = ignoreCollisionTime;
                break;
            case AnimalState.Eating:
                rb.isKinematic = false;
                if (animalData.lifeType == AnimalLifeTypes.Baby && babyFeedCounter >= babyFeedCount)
                {
                    mindBubble.Show(3, 0f, false);
                }
                trashFeedTimes++;
                break;
            case AnimalState.InPod:
                sphereCollider.isTrigger = false;
                break;
            case AnimalState.Dragging:
                break;
            case AnimalState.GetBackUp:
                break;
            case AnimalState.InToy:
                break;
            case AnimalState.Sleeping:
                break;
        }
    }

    /// <summary>
    /// True only in the four states in which food may be given.
    /// </summary>
    public bool CanEat()
    {
        return state == AnimalState.Waiting || state == AnimalState.Walking || state == AnimalState.WaitingForFood || state == AnimalState.StopForFood;
    }

    /// <summary>
    /// Every entry resets the movement animation speed to 1 before setting up the new state;
    /// Walking then raises it again.
    /// </summary>
    public virtual void OnStateStart(AnimalState newState, AnimalState oldState)
    {
        animList.TrackMovement.setTimeScale(1f);

        switch (newState)
        {
            case AnimalState.StopForFood:
                timer = 0;
                animController.PlayAnimation(animList.Idle, true, Direction.Neutral);
                animController.PlayAnimation(animList.Neutral, true, Direction.Neutral);
                rb.isKinematic = true;
                break;
            case AnimalState.WaitingForFood:
                animController.PlayAnimation(animList.Idle, true, Direction.Neutral);
                animController.PlayAnimation(animList.Neutral, true, Direction.Neutral);
                hungryWaitTimer = hungryWaitTime+ hungerDisplayTime;
                rb.isKinematic = true;
                break;
            case AnimalState.Pooping:
                poopTimer = 0f;
                animController.ResetTrack(animList.TrackMovement);
                animController.ResetTrack(animList.TrackEmotion);
                animController.ResetTrack(animList.TrackEat);
                animController.PlayAnimation(animList.Idle, false, Direction.Neutral);
                animController.PlayAnimation(animList.Surprise, false, Direction.Neutral);
                break;
            // Plays the in-love animation once, calls mindBubble.Show with 5, and holds the body
            // still.
            case AnimalState.ShowAffection:
                animController.PlayAnimation(animList.InLove, false, Direction.Neutral);
                mindBubble.Show(5, 1.5f, false);
                rb.isKinematic = true;
                break;
            case AnimalState.Talking:
                rb.isKinematic = true;
                ignoreCollisionTimer = ignoreCollisionTime;

                checkForObjectsInPath = true;
                break;
            // Walking gets a fresh destination from World. A second draw follows when
            // checkForObjectsInPath was set by Talking or by a stall in OnCollisionStay.
            // walkingDistance seeds CheckForWalkStuck. The speed factor of 1 to 2 scales both the
            // push and the walk animation, which plays 1.5 to 3 times faster.
            case AnimalState.Walking:
                interact_type = InteractionTypes.None;
                lastPos = start = new Vector2(transform.position.x, transform.position.z);
                destination = World.newDestinationForAnimal(this);
                if (checkForObjectsInPath)
                {
                    destination = World.newDestinationForAnimal(this);
                    checkForObjectsInPath = false;
                }
                walkingDistance = Vector3.Distance(lastPos, destination);
                timer = 0f;
                float speedFactor = UnityEngine.Random.Range(1f, 2f);
                runForce = moveForce * speedFactor;

                animList.TrackMovement.setTimeScale(speedFactor * 1.5f);

                // Walking always uses 3D physics, so any 2D set is torn down first.
                Toggle2DPhysics(false);
                rb.isKinematic = false;
                if ((destination - start).x < 0)
                {
                    PlayAnimation(animList.WalkLeft, Direction.Left);
                }
                else
                {
                    PlayAnimation(animList.WalkLeft, Direction.Right);
                }
                PlayAnimation(animList.Neutral, Direction.Neutral);
                break;
            // Waiting is kinematic, so the idle animal cannot be pushed. Its collision-ignore
            // window is a third of the full time.
            case AnimalState.Waiting:
                rb.isKinematic = true;
                timer = 0f;
                waitTime = UnityEngine.Random.Range(1f, 3f);
                ResetTrack(animList.TrackMovement);
                animController.PlayAnimation(animList.Idle, true, Direction.Neutral);
                PlayRandomAnimation(animList.actionCommunicationEmotions);
                ignoreCollisionTimer = ignoreCollisionTime / 3;
                break;
            // Dragging zeroes the ignore window, so animal hits during the drag reach
            // OnCollisionEnter.
            case AnimalState.Dragging:
                SoundController.instance.PlaySound(Sounds.AnimalPickup, 2f);
                PlayAnimation(animList.Surprise);
                animController.AddToPlaySequence(animList.Neutral, false);
                ignoreCollisionTimer = 0;
                PlayAnimation(animList.InTheAir, Direction.Neutral);
                rb.useGravity = false;
                rb.isKinematic = false;
                break;
            case AnimalState.MidAir:
                PlayAnimation(animList.InTheAir, Direction.Neutral);
                rb.useGravity = false;
                rb.isKinematic = false;
                break;
            // A baby meal is counted and saved per id at once. The EatEnd entry queued below is
            // handed to TrackEntry so Update can see when eating finishes.
            case AnimalState.Eating:
                if (animalData.lifeType == AnimalLifeTypes.Baby)
                {
                    babyFeedCounter++;
                    babyHungerTimer = 0f;
                    PlayerPrefs.SetInt("babyFeedCounter" + animalData.id, babyFeedCounter);
                }
                adultHungerTimer = 0f;
                mindBubble.Show(6, 0f, false);
                animController.ResetTrack(animList.TrackEmotion);
                animController.ResetTrack(animList.TrackMovement);
                if (DoesHatExist())
                {
                    PlayAnimation(animList.EatStartSide, Direction.Neutral);
                }
                else
                {
                    PlayAnimation(animList.EatStart, Direction.Neutral);
                }

                PlayAnimation(animList.Chew, Direction.Neutral);
                SoundController.instance.PlaySound(Sounds.AnimalChewing, 1f, true, transform.position.x);

                if (!isAnimationBaked)
                {
                    animController.AddToPlaySequence(animList.Eat, false);
                    animController.TrackEntry(animController.AddToPlaySequence(animList.EatEnd, false));
                }
                rb.isKinematic = true;
                break;
            case AnimalState.InPod:
                ResetTrack(animList.TrackMovement);
                ResetTrack(animList.TrackEmotion);
                animController.AddToPlaySequence(animList.Neutral, true);
                animController.PlayAnimation(animList.Idle, true);
                break;
            case AnimalState.Sleeping:
                PlayAnimation(animList.Lay, Direction.Left);
                PlayAnimation(animList.EyesClose, Direction.Left);
                break;
            // Dizzy works like Walking but at half to full speed with the dizzy walk animation.
            // Its timer starts at a random value, so dizzy spells differ in length.
            case AnimalState.Dizzy:
                interact_type = InteractionTypes.None;
                lastPos = start = transform.position;
                destination = World.newDestinationForAnimal(this);
                if (checkForObjectsInPath)
                {
                    destination = World.newDestinationForAnimal(this);
                    checkForObjectsInPath = false;
                }
                timer = UnityEngine.Random.Range(0f, 1.5f);
                float dizzySpeedFactor = UnityEngine.Random.Range(.5f, 1f);
                runForce = moveForce * dizzySpeedFactor;

                animList.TrackMovement.setTimeScale(1f);

                Toggle2DPhysics(false);
                rb.isKinematic = false;
                if ((destination - start).x < 0)
                {
                    PlayAnimation(animList.WalkDizzyLeft, Direction.Left);
                }
                else
                {
                    PlayAnimation(animList.WalkDizzyLeft, Direction.Right);
                }
                break;
        }
    }

    /// <summary>
    /// Uniform pick: integer Range excludes states.Length, so each entry has the same chance.
    /// </summary>
    public void selectRandomState(params AnimalState[] states)
    {
        int random = UnityEngine.Random.Range(0, states.Length);

        SetState(states[random]);
    }
    

    /// <summary>
    /// Runs on every physics frame of contact. Landing on the bottom ends GetBackUp with a sound
    /// and a puff. A ragdoll on the bottom loses its z motion and is pinned to lastZ. A walker
    /// slowed to 0.1 or less re-picks its destination with the extra draw.
    /// </summary>
    void OnCollisionStay(Collision collision)
    {
        if (state == AnimalState.GetBackUp && collision.gameObject.CompareTag("Bottom"))
        {
            SetWalkstate();
            SoundController.instance.PlaySound(Sounds.AnimalDrop, 1f, true, transform.position.x);
            Instantiate(World.instance.poofFX).transform.position = transform.position;
        }

        if (isRagdoll && collision.gameObject.CompareTag("Bottom"))
        {
            Vector3 vel = rb.velocity;
            vel.z = 0f;
            rb.velocity = vel;
            Vector3 pos = rb.position;
            pos.z = lastZ;
            rb.position = pos;
        }

        if (state == AnimalState.Walking)
        {
            if (rb.velocity.magnitude <= 0.1)
            {
                checkForObjectsInPath = true;
                SetWalkstate();
            }
        }
    }

    public void SetWalkstate()
    {
        SetState(AnimalState.Walking);
    }

    /// <summary>
    /// A waiting animal may not stand in a NoStanding area. It walks off with half the
    /// collision-ignore window.
    /// </summary>
    void OnTriggerStay(Collider collision)
    {
        if (state == AnimalState.Waiting && collision.gameObject.CompareTag("NoStanding"))
        {
            ignoreCollisionTimer = ignoreCollisionTime/2;
            SetWalkstate();
        }
    }

    /// <summary>
    /// Entering a NoStanding area starts half the ignore window, so OnCollisionEnter skips bounds
    /// and animal hits there.
    /// </summary>
    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("NoStanding"))
        {
            ignoreCollisionTimer = ignoreCollisionTime / 2;
        }
    }
    
    /// <summary>
    /// Leaving the area ends the ignore window at once.
    /// </summary>
    void OnTriggerExit(Collider collision)
    {
        if (collision.gameObject.CompareTag("NoStanding"))
        {
            ignoreCollisionTimer = 0;
        }
    }

    /// <summary>
    /// The ragdoll and GetBackUp handling run before the if-chain, so they apply even inside the
    /// ignore window. The chain then checks, in order: a MidAir landing, the ignore timer,
    /// PhysicsTakeOver, world bounds, and finally another animal when both are inside the camera
    /// area.
    /// </summary>
    void OnCollisionEnter(Collision hit)
    {
        if (isRagdoll && hit.gameObject.CompareTag("Bottom"))
        {
            Vector3 vel = rb.velocity;
            vel.z = 0f;
            rb.velocity = vel;
            Vector3 pos = rb.position;
            pos.z = lastZ;
            rb.position = pos;
        }

        if (state == AnimalState.GetBackUp && hit.gameObject.tag == "Animal")
        {
            SoundController.instance.PlaySound(Sounds.AnimalOuch, 1f);
            Instantiate(World.instance.poofFX).transform.position = transform.position;
        }
        if (state == AnimalState.MidAir && hit.gameObject.CompareTag("Bottom"))
        {
            SetWalkstate();
            SoundController.instance.PlaySound(Sounds.AnimalDrop, 1f, true, transform.position.x);

        }
        else if (ignoreCollisionTimer > 0)
        {
            return;
        }
        else if (state == AnimalState.PhysicsTakeOver)
        {
            return;
        }
        else if (hit.gameObject.tag == "Bounds")
        {
            if(state == AnimalState.Walking)
                SetWalkstate();
        }
        else if (hit.gameObject.tag == "Animal" && World.ObjIsInCameraArea(this.gameObject) && World.ObjIsInCameraArea(hit.gameObject))
        {
            AnimalBehaviour otherAnimal = ((AnimalBehaviour)hit.gameObject.GetComponent(typeof(AnimalBehaviour)));

            // Two waiting or walking animals may talk. The angle between their offset and world
            // right runs from 0 to 180 degrees.
            if (state == AnimalState.Waiting || state == AnimalState.Walking)
            {
                if (otherAnimal.state == AnimalState.Waiting || otherAnimal.state == AnimalState.Walking)
                {
                    float angle = Vector3.Angle((otherAnimal.gameObject.transform.position - this.transform.position), Vector3.right);

                    BeginCommunication(this, otherAnimal, angle);
                }
            }
            else if (state == AnimalState.Dragging)
            {
                // A dragged animal that bumps a waiting or walking one makes both play a collision
                // reaction.
                if (otherAnimal.state == AnimalState.Waiting || otherAnimal.state == AnimalState.Walking)
                {
                    AnimalCollision();
                    otherAnimal.AnimalCollision();
                }
            }
        }
    }
    /// <summary>
    /// Checked every walkStuckTimeout seconds of walking. If the remaining distance changed by less
    /// than walkStuckSpeedThreshold since the last sample, the animal stops and waits.
    /// </summary>
    [SerializeField]
    private float walkStuckSpeedThreshold;
    [SerializeField]
    private float walkStuckTimeout;
    private float walkingTime;
    private float walkingDistance;
    /// <summary>
    /// For example, with a threshold of 0.1 and a timeout of 2, remaining distances of 5.0 and then
    /// 4.95 two seconds apart differ by 0.05, so the state becomes Waiting. A drop to 4.0 would
    /// instead be stored as the new sample. Leaving Walking clears both counters.
    /// </summary>
    private void CheckForWalkStuck()
    {
        if (state == AnimalState.Walking)
        {
            walkingTime += Time.deltaTime;
            if (walkingTime > walkStuckTimeout)
            {
                float dist = Vector3.Distance(lastPos, destination);
                if (Mathf.Abs(walkingDistance - dist) < walkStuckSpeedThreshold)
                {
                    SetState(AnimalState.Waiting);
                    walkingDistance = 0f;
                }
                else
                    walkingDistance = dist;

                walkingTime = 0f;
            }
        }
        else
        {
            walkingDistance = 0f;
            walkingTime = 0f;
        }
    }

    /// <summary>
    /// Both animals must allow interaction. A mostly horizontal meeting, with an angle under 30 or
    /// over 150 degrees (for example 0 when the other is straight to the right), starts an
    /// AnimalDialog stored on this animal. A meeting along z, such as 90 degrees, only plays
    /// collision reactions on both.
    /// </summary>
    private void BeginCommunication(AnimalBehaviour _animal1, AnimalBehaviour _animal2, float _angle)
    {
        if (!_animal1.CanInteract() || !_animal2.CanInteract())
        {
            return;
        }

        if (_angle < minCommunicateAngle || _angle > maxCommunicateAngle)
        {
            dialog = new AnimalDialog();
            dialog.Init(_animal1, _animal2, _angle);
        }
        else
        {
            _animal1.AnimalCollision();
            _animal2.AnimalCollision();
        }
    }

    /// <summary>
    /// Plays a random collision emotion, then queues the neutral loop to follow it.
    /// </summary>
    public void AnimalCollision()
    {
        PlayRandomAnimation(animList.actionOnCollisionEmotions);
        animController.AddToPlaySequence(animList.Neutral, true);
    }

    /// <summary>
    /// Acts on the given animal but takes the track and emotion list from this animal's animList.
    /// The bubble shows for the given animal's communicateTimer.
    /// </summary>
    public void CommunicateEmoji(AnimalBehaviour _animal)
    {
        _animal.ResetTrack(animList.TrackMovement);
        _animal.mindBubble.ShowRandomEmoji(_animal.communicateTimer);
        _animal.animController.PlayRandomAnimation(animList.actionCommunicationEmotions, false);
        _animal.animController.AddToPlaySequence(animList.Neutral, true);
    }

    /// <summary>
    /// Entering Talking makes the body kinematic and flags the next walk for an extra destination
    /// draw.
    /// </summary>
    public void InteractWithOtherAnimal(AnimalBehaviour other)
    {
        SetState(AnimalState.Talking);
    }

    /// <summary>
    /// Entry point for input. A touch is ignored while the animal is inside a working machine's
    /// pod. When the bubble offers growth, the touch starts growing instead of a drag. In a toy,
    /// the touch goes to the toy. In the listed free states, the cooldown is reset and a drag
    /// starts, and World is told which object is held.
    /// </summary>
    public void OnTouch(TouchInfo _touch)
    {
        if (IsMachineWorking())
        {
            return;
        }

        if (CanGrowUp())
        {
            canGrow = true;
            mindBubble.Hide();
        }
        else
        {
            if (state == AnimalState.InToy)
            {
                touch = _touch;
                if (toy != null)
                {
                    toy.OnTouch(_touch);
                }
            }

            if (state == AnimalState.MidAir || state == AnimalState.Walking || state == AnimalState.Waiting || state == AnimalState.GetBackUp || state == AnimalState.InPod || state == AnimalState.Talking || state == AnimalState.WaitingForFood)
            {
                coolDownTimer.Reset();
                touch = _touch;
                interact_type = InteractionTypes.None;
                SetState(AnimalState.Dragging);
                World.instance.isDraggingObject = true;
                World.instance.draggingObject = this.gameObject;
            }
        }
    }

    /// <summary>
    /// True only while the animal is in a pod and the machine exists and is working.
    /// </summary>
    private bool IsMachineWorking()
    {
        var result = false;

        if (World.instance.machine == null)
            return result;

        if (state == AnimalState.InPod && World.instance.machine.working)
            result = true;

        return result;
    }

    /// <summary>
    /// Growth is offered only while the bubble is showing and its CanGrowUp returns true.
    /// </summary>
    private bool CanGrowUp()
    {
        var result = false;
        
        if (mindBubble != null && mindBubble.IsShowing() && mindBubble.CanGrowUp())
            result = true;

        return result;
    }

    [HideInInspector]
    public DialogType dialogType;
    /// <summary>
    /// Set by BeginCommunication and advanced in Update.
    /// </summary>
    [HideInInspector]
    public AnimalDialog dialog;
}
