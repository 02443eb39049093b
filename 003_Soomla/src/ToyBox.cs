/*
 * Runs a draggable toy box. A touch picks it up, FixedUpdate pulls its rigidbody toward the
 * finger, and the camera scrolls when the finger nears a screen edge. When it is not being dragged
 * and hits a walking animal, it turns kinematic, jumps onto the animal along a parabola and rides
 * it upside down for 5 seconds. It then jumps back to the ground and returns to physics. Update
 * switches the Spine animation between idle and the on-animal loop only when the wanted one
 * changes.
 */
using System;
using Spine.Unity;
using UnityEngine;

public class ToyBox : MonoBehaviour, ITouchable
{
	private void Start()
	{
		this.animController = new SpineAnimationsController(this.spineObject.GetComponent<SkeletonAnimation>());
		this.animList = base.GetComponent<AnimationListToyBox>();
		this.animList.skeleton.Initialize(false);
		// The controller used from here on is the one returned by animList.Init; the skeleton is
		// initialized first.
		this.animController = this.animList.Init();
		this.StopToyAnimation();
	}

	public void StopToyAnimation()
	{
		this.animController.PlayAnimation(this.animList.Idle, true, Direction.Neutral);
	}

	/// <summary>
	/// While riding an animal, a tap speeds it up: runForce becomes moveForce × a random 1.5–2.5,
	/// and the movement animation runs at 1.2× that factor. For example, 2.0 gives twice the force
	/// and a time scale of 2.4. Otherwise the tap starts a drag with gravity off.
	/// </summary>
	public virtual void OnTouch(TouchInfo _touch)
	{
		if (this.onAnimal)
		{
			float speedFactor = UnityEngine.Random.Range(1.5f, 2.5f);
			this.animal.runForce = this.animal.moveForce * speedFactor;
			this.animal.animList.TrackMovement.setTimeScale(speedFactor * 1.2f);
			return;
		}
		this.touch = _touch;
		this.dragging = true;
		this.rb.useGravity = false;
		this.toyBoxCollider.sharedMaterial = null;
	}

	/// <summary>
	/// Uses the same parabola as ToyBase but moves the box itself. It resets jumpTime to 0 on
	/// arrival, so the next jump starts fresh.
	/// </summary>
	public bool AnimateFromTo(Vector3 _startPos, Vector3 _endPos, float rotation = 0f)
	{
		this.jumpTime += Time.deltaTime * 1.5f;
		base.transform.position = World.Parabola(_startPos, _endPos, this.jumpHeight, this.jumpTime);
		base.transform.eulerAngles = new Vector3(0f, 0f, Mathf.SmoothDampAngle(base.transform.eulerAngles.z, rotation, ref this.smoothAngleVelocity, this.smoothTime));
		if (this.jumpTime >= 1f)
		{
			this.jumpTime = 0f;
			return true;
		}
		return false;
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (this.dragging)
		{
			return;
		}
		if (collision.gameObject.CompareTag("Animal"))
		{
			AnimalBehaviour animal = collision.gameObject.GetComponent<AnimalBehaviour>();
			if (!animal.CanUseObject(base.gameObject))
			{
				return;
			}
			// Only a walking animal is boarded. Its 60 s cooldown for this box blocks an immediate
			// repeat, and the box collider is turned off so the box does not hit its carrier.
			if (animal.state == AnimalState.Walking)
			{
				this.onAnimal = true;
				this.animal = animal;
				this.onTimer = 5f;
				this.rb.isKinematic = true;
				this.rb.useGravity = false;
				this.toyBoxCollider.enabled = false;
				animal.coolDownTimer.StartTimer(base.gameObject, 60f);
				this.startPos = base.transform.position;
			}
		}
	}

	private void Update()
	{
		if (!this.dragging)
		{
			if (this.onAnimal)
			{
				if (this.currentlyPlaying != this.animList.OnAnimal)
				{
					this.animController.PlayAnimation(this.animList.OnAnimal, true, Direction.Neutral);
					this.currentlyPlaying = this.animList.OnAnimal;
				}
				// When onTimer runs out, startPos is taken again so the return jump starts from
				// where the box is on the animal.
				if (this.onTimer > 0f)
				{
					this.onTimer -= Time.deltaTime;
					if (this.onTimer <= 0f)
					{
						this.startPos = base.transform.position;
					}
				}
				if (this.onTimer > 0f)
				{
					// Once snapped, the box tracks the animal plus offset, rotated 180 degrees.
					if (this.snap)
					{
						base.transform.position = this.animal.transform.position + this.offset;
						base.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
						return;
					}
					if (this.AnimateFromTo(this.startPos, this.animal.transform.position + this.offset, 180f))
					{
						this.snap = true;
						return;
					}
				}
				else
				{
					// The return target keeps the box's current x and z with y taken from the
					// ground.
					Vector3 position = base.transform.position;
					position.y = World.instance.GetYFromZ(position.z);
					if (this.AnimateFromTo(this.startPos, position, 0f))
					{
						this.onAnimal = false;
						this.snap = false;
						this.rb.isKinematic = false;
						this.rb.useGravity = true;
						this.toyBoxCollider.enabled = true;
						base.transform.rotation = Quaternion.identity;
						return;
					}
				}
			}
			else if (this.currentlyPlaying != this.animList.Idle)
			{
				this.animController.PlayAnimation(this.animList.Idle, true, Direction.Neutral);
				this.currentlyPlaying = this.animList.Idle;
			}
			return;
		}
		if (this.currentlyPlaying != this.animList.OnAnimal)
		{
			this.animController.PlayAnimation(this.animList.OnAnimal, true, Direction.Neutral);
			this.currentlyPlaying = this.animList.OnAnimal;
		}
		// Within 128 px of the right edge the camera moves right, faster the closer the finger is.
		// A finger 64 px from the edge gives a factor of 0.5, so 8 × deltaTime per frame. The left
		// edge mirrors this.
		if (this.touch.touch.position.x > Screen.width - 128f)
		{
			float edgeFactor = (this.touch.touch.position.x - (Screen.width - 128f)) / 128f;
			World.instance.camMovement.MovePosition(Time.deltaTime * 16f * edgeFactor);
		}
		else if (this.touch.touch.position.x < 128f)
		{
			float edgeFactor = (128f - this.touch.touch.position.x) / 128f;
			World.instance.camMovement.MovePosition(-Time.deltaTime * 16f * edgeFactor);
		}
		if (this.touch.touch.phase == TouchPhase.Ended || this.touch.touch.phase == TouchPhase.Canceled)
		{
			this.touch = null;
			this.dragging = false;
			this.rb.useGravity = true;
		}
	}

	/// <summary>
	/// Velocity is 20 × the offset to the touch with z held, so the box closes on the finger fast
	/// without teleporting. For example, 0.1 units away gives 2 units/s.
	/// </summary>
	private void FixedUpdate()
	{
		if (!this.dragging)
		{
			return;
		}
		Vector3 pos = this.touch.pos;
		pos.z = base.transform.position.z;
		this.rb.velocity = (pos - base.transform.position) * 20f;
	}

	public SpineAnimationsController animController;

	public Rigidbody rb;

	public Collider toyBoxCollider;

	public Transform pivotTransform;

	public float jumpHeight;

	public float smoothTime;

	public Vector3 offset;

	public AnimalBehaviour animal;

	public GameObject spineObject;

	private TouchInfo touch;

	private bool dragging;

	private float jumpTime;

	private Vector3 startPos;

	private float onTimer;

	private float smoothAngleVelocity;

	private bool onAnimal;

	private bool snap;

	private AnimationListToyBox animList;

	private SpineAni currentlyPlaying;
}
