/*
 * Moves one basketball-game animal through its states. It waits off screen on the left, walks
 * kinematically to the cannon target, turns into a physics body and is fired. After the shot it
 * either scores, which advances the level and requeues it, or lands and walks off screen to the
 * right and back to its start. It shares gamePlayAnimals and MountNextAnimal with
 * BasketballGameController. FixedUpdate drives the walks, collision and trigger callbacks drive
 * the changes after firing, and Update builds the animation controller once the list is ready.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class BasketballAnimal : MonoBehaviour
{
    private const string GROUND_NAME = "Ground";
    
    public GameObject shadow;

    public SkeletonAnimation skeleton;

    public Rigidbody rb;

    public SpineAnimationsController animController;

    public BasketballAnimalAnimationList animList;

    public Collider myCollider;

    public PhysicMaterial ball;
    public PhysicMaterial animal;

    public BasketballAnimalState state;

    public BasketballGameController gameController;

    public Transform target;
    public Transform offScreenPos;
    public Vector3 screenLeftPos;
    public Vector3 screenRightPos;

    private Vector3 targetPos;
    private Vector3 beginPos;
    private Vector3 startPos;

    float defaultMoveTime = 2f;
    float moveTime = 2f;
    float moveTimer = 0f;

    float moveForce = 40f;

    /// <summary>
    /// Seconds of ground contact, or of contact with anything else, before OnCollisionStay allows a
    /// pending state change.
    /// </summary>
    float collisionStayTime = 0.5f;
    float collisionStayTimer;
    float stuckStayTime = 1.5f;
    float stuckStayTimer;

    /// <summary>
    /// Set when the animal passes the basketLarge trigger; a reward counts only while it is set.
    /// </summary>
    bool clearShot;

    bool canSwitchState;

    float runForce;

    float rotVal;

    public GameObject poofFX;

    bool spawnPoofParticles;

    /// <summary>
    /// Lines up waiting animals 1.8 units apart beyond the left edge of the screen. With size 5 and
    /// aspect 1.6, the half-width is 8, so index 2 gets x = -1 - 8 - 3.6 = -12.6 and the exit x is
    /// 10.
    /// </summary>
    public void InitOffSreenPosition(int _index) {
        this.state = BasketballAnimalState.Init;

        this.clearShot = false;

        float _camSize = Camera.main.orthographicSize * Camera.main.aspect;

        this.screenLeftPos = this.transform.position;
        this.screenLeftPos.x = -1f - _camSize - (_index * 1.8f);

        this.screenRightPos = this.transform.position;
        this.screenRightPos.x = _camSize + 2f;

        this.transform.position = this.screenLeftPos;
        this.beginPos = this.transform.position;

        this.rb.interpolation = RigidbodyInterpolation.Interpolate;
    }

    public void SetTarget(Transform _target) {
        this.target = _target;
        // The position is copied now, so later moves of the target do not change this walk.
        this.targetPos = new Vector3(this.target.position.x, this.target.position.y, this.target.position.z);

        this.SetAnimalMaterial();
        this.WalkMode();
    }

    public void WalkMode() {
        // Walking freezes all rotation; CannonMode below leaves z rotation free so the body can
        // spin in flight.
        this.rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
    }

    public void CannonMode() {
        this.rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionZ;
    }

    public void SetBallMaterial() {
        this.myCollider.material = this.ball;
    }

    public void SetAnimalMaterial() {
        this.myCollider.material = this.animal;
    }

    /// <summary>
    /// Walks at 6 units per second (a 9-unit gap takes 1.5 s) with physics off. The walk clip plays
    /// at 4x because moveForce is 40. moveTimer must already be zero here; it is zeroed when a walk
    /// completes and in MoveFromScreen.
    /// </summary>
    public void GoToTarget(float _time = 2f) {
        this.transform.rotation = Quaternion.identity;
        this.rb.isKinematic = true;
        this.rb.useGravity = false;

        this.startPos = new Vector3(this.transform.position.x, this.transform.position.y, -0.019f);

        float _dis = target.position.x - this.startPos.x;

        if (_dis < 0) {
            this.animController.PlayAnimation(this.animList.WalkLeft, true, Direction.Left);
        } else {
            this.animController.PlayAnimation(this.animList.WalkLeft, true, Direction.Right);
        }

        this.moveTime = Mathf.Abs(_dis) / 6f;
        this.animList.TrackMovement.setTimeScale(this.moveForce / 10f);
        this.state = BasketballAnimalState.MoveToTarget;
    }

    /// <summary>
    /// Called when the walk to the target ends. It hands the body back to physics and plays idle
    /// with a random emotion, then queues neutral and idle. It also restores the clip speed.
    /// </summary>
    void ReadyForCannon() {
        this.rb.isKinematic = false;
        this.rb.useGravity = true;

        this.animController.PlayAnimation(this.animList.Idle, true, Direction.Neutral);

        this.animController.PlayRandomAnimation(this.animList.emotionAni, false, Direction.Neutral);
        this.animController.AddToPlaySequence(this.animList.Neutral, true, 0, Direction.Neutral);
        this.animController.AddToPlaySequence(this.animList.Idle, true, 0, Direction.Neutral);

        this.state = BasketballAnimalState.Ready;

        this.animList.TrackMovement.setTimeScale(1f);
    }

    public void ShootFromCannon()
    {
        this.state = BasketballAnimalState.InAir;
        this.animController.PlayAnimation(this.animList.InTheAir, true, Direction.Neutral);

        // Arms one poof effect and drop sound for the next ground contact.
        this.spawnPoofParticles = true;
    }

    /// <summary>
    /// Marks the animal for removal and mounts the next animal at once; the walk off screen starts
    /// later, from OnCollisionStay, once the body has settled.
    /// </summary>
    void RemoveFromStage() {
        this.state = BasketballAnimalState.RemoveFromScreen;
        this.gameController.MountNextAnimal();
    }
    /// <summary>
    /// Sets the walk time from the distance to the exit point at 6 units per second, like
    /// GoToTarget, but starts from the current position with a fresh timer.
    /// </summary>
    void MoveFromScreen() {
        this.rb.isKinematic = true;
        this.rb.useGravity = false;

        this.transform.rotation = Quaternion.identity;

        float _dis = this.transform.position.x - this.screenRightPos.x;

        if (_dis < 0) {
            this.animController.PlayAnimation(this.animList.WalkLeft, true, Direction.Left);
        } else {
            this.animController.PlayAnimation(this.animList.WalkLeft, true, Direction.Right);
        }

        this.moveTime = Mathf.Abs(_dis) / 6f;

        this.moveTimer = 0f;
        this.startPos = this.transform.position;

        this.animController.PlayAnimation(this.animList.WalkLeft, true, Direction.Right);
        this.animList.TrackMovement.setTimeScale(this.moveForce / 10f);
        this.state = BasketballAnimalState.MoveOffScreen;
    }

    /// <summary>
    /// Takes the animal out of play: it leaves the shared list, stops its physics, returns to its
    /// starting spot and asks the controller to re-evaluate the game.
    /// </summary>
    void RemovedFromStage() {
        this.state = BasketballAnimalState.Removed;

        if (BasketballGameController.instance.gamePlayAnimals.Contains(this))
            BasketballGameController.instance.gamePlayAnimals.Remove(this);

        this.rb.interpolation = RigidbodyInterpolation.None;
        this.rb.isKinematic = true;
        this.rb.useGravity = false;
        this.rb.velocity = new Vector3(0, 0, 0);
        this.transform.position = this.beginPos;
        BasketballGameController.instance.CheckGameState();
    }

    void AddToQue()
    {
        this.clearShot = false;

        // Removing and then re-adding moves this animal to the end of the list, or appends it if
        // it was not there.
        this.gameController.gamePlayAnimals.Remove(this);
        this.gameController.gamePlayAnimals.Add(this);

        this.gameController.MountNextAnimal();
    }


    void OnCollisionEnter(Collision collision) {
        // Both stay timers restart on every new contact, so only uninterrupted contact counts
        // toward a state change.
        this.collisionStayTimer = 0f;
        this.stuckStayTimer = 0f;

        if (this.state == BasketballAnimalState.InAir) {
            if (collision.gameObject.name == "board") {
                SoundController.instance.PlaySound(Sounds.WoodBoardhit, 1f);
            }

            if (collision.gameObject.name == "rim") {
                SoundController.instance.PlaySound(Sounds.BasketballHitRim, 1f);
                // A rim hit pushes the rim's parent rigidbody with explosion force 500 within
                // radius 5.
                collision.collider.GetComponentInParent<Rigidbody>().AddExplosionForce(500, this.transform.position, 5);
            }
        }

        if (this.state == BasketballAnimalState.InAir || this.state == BasketballAnimalState.RemoveFromScreen || this.state == BasketballAnimalState.AddToRow) {
            SoundController.instance.PlaySound(Sounds.BallHit, 1f);
        }

        // Ground contact puts the animal back at the walking depth; landing while still in the air
        // means the shot missed, so removal begins.
        if (collision.gameObject.name.Equals(GROUND_NAME)) {
            this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -0.019f);

            if (this.state == BasketballAnimalState.InAir) {
                this.RemoveFromStage();
            }

            this.shadow.SetActive(true);

            if (spawnPoofParticles)
            {
                SoundController.instance.PlaySound(Sounds.AnimalDrop, 1f, true, transform.position.x);
                GameObject _poofFX = Instantiate(this.poofFX);
                _poofFX.transform.position = transform.position;
                _poofFX.transform.position += new Vector3(0, -1f, -1f);
                spawnPoofParticles = false;
            }

        }
    }

    /// <summary>
    /// Ground contact held for 0.5 s, or any other contact held for 1.5 s, sets canSwitchState. The
    /// flag stays set until a RemoveFromScreen or AddToRow step consumes it.
    /// </summary>
    void OnCollisionStay(Collision collision) {
        if (collision.gameObject.name.Equals(GROUND_NAME)) {
            this.collisionStayTimer += Time.deltaTime;

            if (this.collisionStayTimer >= this.collisionStayTime) {
                this.canSwitchState = true;
                this.collisionStayTimer = 0f;
            }
        } else {
            this.stuckStayTimer += Time.deltaTime;

            if (this.stuckStayTimer >= this.stuckStayTime) {
                this.canSwitchState = true;
                this.stuckStayTimer = 0f;
            }
        }

        if (this.canSwitchState) {
            switch (this.state) {
                case BasketballAnimalState.RemoveFromScreen:
                    this.canSwitchState = false;

                    this.rb.angularVelocity = Vector3.zero;
                    this.rb.velocity = Vector3.zero;

                    this.MoveFromScreen();
                    BasketballGameController.instance.CheckGameState();
                    break;
                case BasketballAnimalState.AddToRow:
                    this.canSwitchState = false;

                    this.rb.angularVelocity = Vector3.zero;
                    this.rb.velocity = Vector3.zero;

                    // Scoring order: the level is raised, the progress marker moves and the new
                    // level is set up, then this animal is requeued and the next one mounted.
                    BasketballGameController.instance.IncreaseLevel();
                    BasketballGameController.instance.progress.MoveToNewPos();
                    BasketballGameController.instance.InitLevel();

                    this.AddToQue();
                    break;
            }
        }

        
    }

    

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.name == "basketLarge")
        {
            clearShot = true;
        }

        // A reward counts only if the animal is in the air and passed basketLarge earlier in this
        // flight. A star shows its effect, while any other reward adds its coin value. Either way
        // the reward hides and the animal waits in AddToRow for OnCollisionStay.
        if (this.state == BasketballAnimalState.InAir && other.gameObject.name == "reward" && this.clearShot) {

            if (BasketballGameController.instance.reward.rewardType == RewardType.Star) {
                GameObject.Instantiate(BasketballGameController.instance.StarHitFX, BasketballGameController.instance.reward.transform.position, Quaternion.identity);
                SoundController.instance.PlaySound(Sounds.AnimalEggAppear, 1f);
            } else {
                BasketballGameController.instance.coinsBar.AddCoins(BasketballGameController.instance.reward.coinValue, other.gameObject.transform.position);

                GameObject.Instantiate(BasketballGameController.instance.coinHitFX, BasketballGameController.instance.reward.transform.position, Quaternion.identity);
                SoundController.instance.PlaySound(Sounds.BoxOpen, 1f);
            }
            SoundController.instance.PlaySound(Sounds.BasketBallNet, 1f);
            BasketballGameController.instance.reward.Hide();

            this.state = BasketballAnimalState.AddToRow;

            this.clearShot = false;
        }
    }

    void OnTriggerExit(Collider other) {
        if (this.state == BasketballAnimalState.InAir && other.gameObject.name == "Cannon") {
            // Leaving the cannon in flight moves the animal to local depth -0.1.
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, -0.1f);
        }

        // Leaving through a side wall while in the air removes the animal at once, without the
        // walk off screen, and mounts the next one.
        if (other.gameObject.name == "LeftWallTrigger" || other.gameObject.name == "RightWallTrigger") {
            if (this.state != BasketballAnimalState.InAir)
                return;

            this.RemovedFromStage();
            this.gameController.MountNextAnimal();
        }
    }

    /// <summary>
    /// Both walk states interpolate from startPos by moveTimer / moveTime; Vector3.Lerp clamps that
    /// ratio to 1, and the final step snaps to the end point.
    /// </summary>
    void FixedUpdate()
    {
        switch (this.state) {
            case BasketballAnimalState.MoveToTarget:
                this.moveTimer += Time.deltaTime;
                this.transform.position = Vector3.Lerp(this.startPos, this.targetPos, this.moveTimer / this.moveTime);

                if (this.moveTimer >= this.moveTime) {
                    this.moveTimer = 0f;

                    this.transform.position = this.targetPos;

                    this.ReadyForCannon();
                }
                break;
            case BasketballAnimalState.MoveOffScreen:
                this.moveTimer += Time.deltaTime;
                this.transform.position = Vector3.Lerp(this.startPos, this.screenRightPos, this.moveTimer / this.moveTime);

                if (this.moveTimer >= this.moveTime) {
                    this.moveTimer = 0f;

                    // The walk off ends at the starting spot rather than the exit point.
                    this.transform.position = this.beginPos;
                    this.RemovedFromStage();
                }
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Runs while the list is ready but not yet initialized: it builds the controller, starts
        // idle and marks the animal Ready.
        if (this.animList.isReady) {
            if (!this.animList.isInitialized) {
                this.animController = this.animList.Init();

                this.animController.PlayAnimation(this.animList.Idle, true, Direction.Neutral);

                this.state = BasketballAnimalState.Ready;
            }
        }
    }
}
