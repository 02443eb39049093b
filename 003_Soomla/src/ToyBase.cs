/*
 * Runs a toy that takes one animal through a per-frame state machine: Empty, Equipping, Equipped,
 * Removing, Removed, then back to Empty. An animal is taken in when it enters the toy's trigger or
 * collider, or through a direct EquipToy call. BeginEquip records positions and freezes the
 * animal's physics, then Update calls Equiping each frame through the jump phases Start (squat),
 * InAir (parabolic flight to the snap point) and End (waiting for the landing animation). After
 * timeInToy seconds in Equipped, BeginRemove and Removing jump the animal back to beginPos.
 * EndRemove then hands the animal back to physics and starts its cooldown for this toy.
 */
using System;
using UnityEngine;

public class ToyBase : MonoBehaviour, ITouchable
{
	public virtual void Start()
	{
	}

	public virtual void Awake()
	{
		this.state = ToyState.Empty;
		this.jumpState = AnimalJumpState.InAir;
	}

	/// <summary>
	/// If the toy is disabled while it holds an animal in the InToy state, the animal is put back
	/// at its recorded return position instead of staying at the snap point.
	/// </summary>
	private void OnDisable()
	{
		if (this.animal != null && this.animal.state == AnimalState.InToy)
		{
			this.animal.transform.position = this.beginPos;
		}
	}

	public virtual void BeginToyAnimation()
	{
	}

	public virtual void StopToyAnimation()
	{
	}

	/// <summary>
	/// Returns false without changing anything when the toy is occupied, the animal is null, or the
	/// animal reports it cannot interact or cannot use this object. Only after these checks does
	/// the toy take the animal. selfEquipped is not read here.
	/// </summary>
	public virtual bool EquipToy(AnimalBehaviour animal, bool selfEquipped = false)
	{
		if (this.state != ToyState.Empty)
		{
			return false;
		}
		if (animal == null)
		{
			return false;
		}
		if (!animal.CanInteract())
		{
			return false;
		}
		if (!animal.CanUseObject(base.gameObject))
		{
			return false;
		}
		this.animal = animal;
		this.equipType = EquipType.Auto;
		// An animal that is getting back up is equipped as Force and without the squat jump.
		if (animal.state == AnimalState.GetBackUp)
		{
			this.equipType = EquipType.Force;
			this.jump = false;
		}
		// this.animal must be set before BeginEquip, which reads this.animal.animList.
		animal.UseToy(this);
		this.BeginEquip(animal.gameObject);
		return true;
	}

	/// <summary>
	/// Resets the jump and makes the animal's rigidbody kinematic so the scripted flight is not
	/// fought by physics. Records beginPos, where removal will return the animal, and startPos, the
	/// origin of the equip parabola.
	/// </summary>
	public virtual void BeginEquip(GameObject obj)
	{
		this.animPhase = 0f;
		this.animalGameObject = obj;
		this.animalGameObject.transform.rotation = Quaternion.identity;
		this.animalGameObject.GetComponent<Rigidbody>().isKinematic = true;
		AnimalBehaviour equippedAnimal = this.animalGameObject.GetComponent<AnimalBehaviour>();
		if (equippedAnimal != null)
		{
			equippedAnimal.DisableRagdoll();
			equippedAnimal.activeToy = this;
		}
		this.beginPos = obj.transform.position;
		// beginPos z is clamped to [-4, 1.5] and y is recomputed from the ground profile, so the
		// return landing sits on the ground. For example, z = 3 becomes 1.5 with y =
		// GetYFromZ(1.5).
		this.beginPos.z = Mathf.Clamp(this.beginPos.z, -4f, 1.5f);
		this.beginPos.y = World.instance.GetYFromZ(this.beginPos.z);
		this.startPos = this.animalGameObject.transform.position;
		this.jumpTime = 0f;
		this.jumpState = AnimalJumpState.Start;
		this.animal.animList.TrackMovement.setTimeScale(2f);
		// With jump set, a non-looping squat plays first; Equiping waits for it to complete before
		// starting the flight.
		if (this.jump)
		{
			this.animationTrack = this.animal.animController.PlayAnimation(this.animal.animList.Squat, false, Direction.Neutral);
			this.jumpState = AnimalJumpState.Start;
		}
		this.state = ToyState.Equipping;
		// Hover stays off while an animal occupies the toy; EndRemove turns it back on.
		if (this.hoverFeedback != null)
		{
			this.hoverFeedback.canHover = false;
		}
	}

	public virtual void JumpEnded()
	{
	}

	/// <summary>
	/// Called once per frame while in Equipping. Each call handles one jump phase and returns.
	/// </summary>
	public void Equiping()
	{
		AnimalJumpState currentJumpState = this.jumpState;
		if (currentJumpState == AnimalJumpState.Start)
		{
			if (this.animationTrack != null)
			{
				if (this.animationTrack.IsComplete)
				{
					this.animal.animController.PlayAnimation(this.animal.animList.InTheAir, true, Direction.Neutral);
					this.animationTrack = null;
					this.jumpState = AnimalJumpState.InAir;
					return;
				}
			}
			else
			{
				this.animal.animController.PlayAnimation(this.animal.animList.InTheAir, true, Direction.Neutral);
				this.jumpState = AnimalJumpState.InAir;
			}
			return;
		}
		if (currentJumpState == AnimalJumpState.InAir)
		{
			Vector3 position = this.toySnapPosition.position;
			// In the last 15% of the arc (jumpTime ≥ 0.85) a landing squat is started once. The
			// null check keeps it from restarting every frame.
			if (this.playEquipLand && this.animationTrack == null && this.jumpTime >= 0.85f)
			{
				this.animationTrack = this.animal.animController.PlayAnimation(this.animal.animList.Squat, false, Direction.Neutral);
			}
			if (this.AnimateFromTo(this.animalGameObject.transform.position, position, this.toySnapPosition.eulerAngles.z))
			{
				this.animalGameObject.transform.position = position;
				this.jumpState = AnimalJumpState.End;
				this.JumpEnded();
			}
			return;
		}
		if (currentJumpState == AnimalJumpState.End)
		{
			if (this.animationTrack != null && this.animationTrack.Animation != null && this.animationTrack.Animation.Name != "<none>")
			{
				if (this.animationTrack.IsComplete)
				{
					this.animationTrack = null;
					this.EndEquip();
				}
			}
			else
			{
				this.EndEquip();
			}
		}
	}

	/// <summary>
	/// Advances jumpTime by 1.5 × deltaTime, so a jump lasts about 0.67 s whatever the distance.
	/// Position comes from World.Parabola, running from the startPos field to _endPos with
	/// jumpHeight as the peak. Rotation eases toward the target angle. Returns true once jumpTime
	/// reaches 1.
	/// </summary>
	public bool AnimateFromTo(Vector3 _startPos, Vector3 _endPos, float rotation = 0f)
	{
		if (this.freezeRotation)
		{
			rotation = 0f;
		}
		// The jump sound plays only on the first frame, because BeginEquip and BeginRemove reset
		// jumpTime to 0.
		if (this.jumpTime <= 0f)
		{
			SoundController.instance.PlaySound(Sounds.AnimalJump, 2f, true, base.transform.position.x, 0f);
		}
		this.jumpTime += Time.deltaTime * 1.5f;
		this.animalGameObject.transform.position = World.Parabola(this.startPos, _endPos, this.jumpHeight, this.jumpTime);
		this.animalGameObject.transform.eulerAngles = new Vector3(0f, 0f, Mathf.SmoothDampAngle(this.animalGameObject.transform.eulerAngles.z, rotation, ref this.smoothAngleVelocity, this.smoothTime));
		// Both callers leave InAir on the frame this returns true, so the drop sound plays once
		// per jump.
		if (this.jumpTime >= 1f)
		{
			SoundController.instance.PlaySound(Sounds.AnimalDrop, 1f, true, base.transform.position.x, 0f);
		}
		return this.jumpTime >= 1f;
	}

	/// <summary>
	/// Turns off the toy's 2D hover collider and starts the emotion, neutral and idle animations.
	/// Setting Equipped makes Update start calling EquipedUpdate.
	/// </summary>
	public virtual void EndEquip()
	{
		this.hoverFeedback.GetComponent<Collider2D>().enabled = false;
		this.animal.animController.PlayRandomAnimation(this.animal.animList.actionClickEmotions, false, Direction.Neutral);
		this.animal.animController.AddToPlaySequence(this.animal.animList.Neutral, true, 0f, Direction.Neutral);
		this.animal.animController.PlayAnimation(this.animal.animList.Idle, true, Direction.Neutral);
		this.state = ToyState.Equipped;
	}

	/// <summary>
	/// Clears the emotion and movement tracks and starts a squat. startPos is taken from the
	/// animal's current position so the return parabola begins at the snap point. Without jump, the
	/// flight starts on the next frame.
	/// </summary>
	public virtual void BeginRemove()
	{
		this.animPhase = 0f;
		this.animal.animController.ResetTrack(this.animal.animList.TrackEmotion);
		this.animal.animController.ResetTrack(this.animal.animList.TrackMovement);
		this.animationTrack = this.animal.animController.PlayAnimation(this.animal.animList.Squat, false, Direction.Neutral);
		this.startPos = this.animalGameObject.transform.position;
		this.jumpTime = 0f;
		if (this.jump)
		{
			this.jumpState = AnimalJumpState.Start;
		}
		else
		{
			this.jumpState = AnimalJumpState.InAir;
		}
		this.state = ToyState.Removing;
	}

	public virtual void Removing()
	{
		AnimalJumpState currentJumpState = this.jumpState;
		if (currentJumpState == AnimalJumpState.Start)
		{
			if (this.animationTrack != null)
			{
				if (this.animationTrack.IsComplete)
				{
					this.jumpState = AnimalJumpState.InAir;
					this.animal.animController.PlayAnimation(this.animal.animList.InTheAir, true, Direction.Neutral);
					this.animationTrack = null;
				}
			}
			else
			{
				this.jumpState = AnimalJumpState.InAir;
				this.animal.animController.PlayAnimation(this.animal.animList.InTheAir, true, Direction.Neutral);
			}
			return;
		}
		if (currentJumpState == AnimalJumpState.InAir)
		{
			// Same once-only landing squat at 85% of the arc as in Equiping.
			if (this.animationTrack == null && this.jumpTime >= 0.85f)
			{
				this.animationTrack = this.animal.animController.PlayAnimation(this.animal.animList.Squat, false, Direction.Neutral);
			}
			if (this.AnimateFromTo(this.animalGameObject.transform.position, this.beginPos, 0f))
			{
				this.animalGameObject.transform.position = this.beginPos;
				this.jumpState = AnimalJumpState.End;
			}
			return;
		}
		if (currentJumpState != AnimalJumpState.End)
		{
			return;
		}
		if (this.animationTrack != null)
		{
			if (this.animationTrack.IsComplete)
			{
				this.animationTrack = null;
				this.EndRemove();
				// jumpState returns to InAir, the same value Awake sets.
				this.jumpState = AnimalJumpState.InAir;
			}
		}
		else
		{
			this.EndRemove();
			this.jumpState = AnimalJumpState.InAir;
		}
	}

	/// <summary>
	/// Gives the animal back to physics by turning its sphere collider on, enabling gravity and
	/// clearing kinematic, and sets it Walking. Its cooldown is started for this toy's GameObject,
	/// which OnTriggerEnter checks to block an immediate re-entry. Removed is turned into Empty by
	/// the next Update.
	/// </summary>
	public virtual void EndRemove()
	{
		this.hoverFeedback.GetComponent<Collider2D>().enabled = true;
		this.jump = false;
		this.state = ToyState.Removed;
		// The animal is fetched again from the GameObject, so the null check below covers an
		// object without AnimalBehaviour.
		this.animal = this.animalGameObject.GetComponent<AnimalBehaviour>();
		this.animalGameObject.transform.eulerAngles = new Vector3(0f, 0f, 0f);
		if (this.animal != null)
		{
			this.animal.SetState(AnimalState.Walking);
			this.animal.coolDownTimer.StartTimer(base.gameObject, this.coolDownTime);
		}
		this.animalGameObject.GetComponent<SphereCollider>().enabled = true;
		this.animalGameObject.GetComponent<Rigidbody>().useGravity = true;
		this.animalGameObject.GetComponent<Rigidbody>().isKinematic = false;
		this.animalGameObject = null;
		this.animal = null;
		if (this.hoverFeedback != null)
		{
			this.hoverFeedback.canHover = true;
		}
	}

	public void SetEmpty()
	{
		this.state = ToyState.Empty;
	}

	/// <summary>
	/// Counts time spent Equipped. After timeInToy seconds it starts removal and resets the
	/// counter.
	/// </summary>
	public virtual void EquipedUpdate()
	{
		this.equipedTimer += Time.deltaTime;
		if (this.equipedTimer >= this.timeInToy)
		{
			this.BeginRemove();
			this.equipedTimer = 0f;
		}
	}

	public virtual void RemovedUpdate()
	{
		this.SetEmpty();
	}

	/// <summary>
	/// Dispatches on state each frame; Empty does nothing until a trigger or EquipToy starts
	/// equipping.
	/// </summary>
	public virtual void Update()
	{
		switch (this.state)
		{
		case ToyState.Equipping:
			this.Equiping();
			return;
		case ToyState.Equipped:
			this.EquipedUpdate();
			return;
		case ToyState.Removed:
			this.RemovedUpdate();
			return;
		case ToyState.Removing:
			this.Removing();
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// On an occupied toy, a touch spawns the interaction effect 0.6 units above the animal. On an
	/// empty toy, the touch is passed to the hover feedback instead.
	/// </summary>
	public virtual void OnTouch(TouchInfo _touch)
	{
		if (this.animal != null)
		{
			GameObject interactFX = UnityEngine.Object.Instantiate<GameObject>(World.instance.toyInteractFX);
			Vector3 position = this.animal.transform.position;
			position.y += 0.6f;
			interactFX.transform.position = position;
			return;
		}
		this.hoverFeedback.hoverTouch = _touch;
		this.hoverFeedback.hovering = true;
		this.hoverFeedback.hoveringTouch = true;
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		AnimalBehaviour animal = other.gameObject.GetComponent<AnimalBehaviour>();
		if (animal == null)
		{
			return;
		}
		// Rejects animals already in a toy, bed or pod, animals waiting for food, strong-swiped or
		// dragged animals, and animals whose cooldown for this toy is still running. Only an empty
		// toy accepts.
		if (animal.state == AnimalState.InToy || animal.state == AnimalState.InBed)
		{
			return;
		}
		if (animal.state == AnimalState.InPod)
		{
			return;
		}
		if (animal.state == AnimalState.WaitingForFood)
		{
			return;
		}
		if (animal.coolDownTimer.timerObject == base.gameObject && animal.coolDownTimer.time > 0f)
		{
			return;
		}
		if (animal.interact_type == InteractionTypes.StrongSwipe)
		{
			return;
		}
		if (animal.state == AnimalState.Dragging)
		{
			return;
		}
		if (this.state != ToyState.Empty)
		{
			return;
		}
		// jump is chosen here because EquipToy and BeginEquip read it.
		if (animal.state == AnimalState.GetBackUp)
		{
			this.jump = false;
		}
		else
		{
			this.jump = true;
		}
		this.EquipToy(animal, true);
	}

	public virtual void OnTriggerStay(Collider other)
	{
	}

	/// <summary>
	/// Collisions are routed to the trigger handlers, so solid and trigger colliders behave the
	/// same.
	/// </summary>
	public virtual void OnCollisionEnter(Collision col)
	{
		this.OnTriggerEnter(col.collider);
	}

	public virtual void OnCollisionStay(Collision col)
	{
		this.OnTriggerStay(col.collider);
	}

	/// <summary>
	/// Progress of the current jump from 0 to 1; 1 means landed.
	/// </summary>
	[HideInInspector]
	public float jumpTime;

	[HideInInspector]
	public Vector3 startPos;

	public float jumpSpeed = 1f;

	public float jumpHeight = 2f;

	/// <summary>
	/// Seconds spent in Equipped before removal starts; subclasses may overwrite it on each equip.
	/// </summary>
	public float timeInToy = 5f;

	public int zOrderInToy = 2;

	public bool freezeRotation;

	public bool playEquipLand = true;

	public ToyState state;

	public EquipType equipType;

	public float equipedTimer;

	protected float animPhase;

	[HideInInspector]
	public float coolDownTimer;

	public float coolDownTime = 5f;

	/// <summary>
	/// Ground position the animal is returned to on removal.
	/// </summary>
	public Vector3 beginPos;

	public ToyType toy_type;

	[HideInInspector]
	public AnimalBehaviour animal;

	/// <summary>
	/// Landing point and rotation for the equipped animal.
	/// </summary>
	public Transform toySnapPosition;

	[HideInInspector]
	public GameObject animalGameObject;

	[HideInInspector]
	public GameObject spineObject;

	[HideInInspector]
	public int clickCounter;

	public float smoothTime;

	private Vector3 smoothVelocity;

	[HideInInspector]
	public float smoothAngleVelocity;

	public SpineAnimationsController animController;

	public Animator animator;

	public Collider toyCollider;

	protected AnimalJumpState jumpState;

	/// <summary>
	/// Pending non-looping animation, squat or landing; null means none is being waited on.
	/// </summary>
	[HideInInspector]
	public Spine.TrackEntry animationTrack;

	[HideInInspector]
	public bool jump;

	private TouchInfo hoverTouch;

	private bool hoveringTouch;

	public HoverFeedback hoverFeedback;
}
