using System;
using Spine.Unity;
using UnityEngine;

// Token: 0x020007E9 RID: 2025
public class ToyBox : MonoBehaviour, ITouchable
{
	// Token: 0x0600269A RID: 9882 RVA: 0x00135528 File Offset: 0x00133728
	private void Start()
	{
		this.animController = new SpineAnimationsController(this.spineObject.GetComponent<SkeletonAnimation>());
		this.animList = base.GetComponent<AnimationListToyBox>();
		this.animList.skeleton.Initialize(false);
		this.animController = this.animList.Init();
		this.StopToyAnimation();
	}

	// Token: 0x0600269B RID: 9883 RVA: 0x0000D6F6 File Offset: 0x0000B8F6
	public void StopToyAnimation()
	{
		this.animController.PlayAnimation(this.animList.Idle, true, Direction.Neutral);
	}

	// Token: 0x0600269C RID: 9884 RVA: 0x0013557C File Offset: 0x0013377C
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

	// Token: 0x0600269D RID: 9885 RVA: 0x0013560C File Offset: 0x0013380C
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

	// Token: 0x0600269E ID: 9886 RVA: 0x001356B0 File Offset: 0x001338B0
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

	// Token: 0x0600269F RID: 9887 RVA: 0x00135768 File Offset: 0x00133968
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

	// Token: 0x060026A0 RID: 9888 RVA: 0x00135A9C File Offset: 0x00133C9C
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

	// Token: 0x04002B78 RID: 11128
	public SpineAnimationsController animController;

	// Token: 0x04002B79 RID: 11129
	public Rigidbody rb;

	// Token: 0x04002B7A RID: 11130
	public Collider toyBoxCollider;

	// Token: 0x04002B7B RID: 11131
	public Transform pivotTransform;

	// Token: 0x04002B7C RID: 11132
	public float jumpHeight;

	// Token: 0x04002B7D RID: 11133
	public float smoothTime;

	// Token: 0x04002B7E RID: 11134
	public Vector3 offset;

	// Token: 0x04002B7F RID: 11135
	public AnimalBehaviour animal;

	// Token: 0x04002B80 RID: 11136
	public GameObject spineObject;

	// Token: 0x04002B81 RID: 11137
	private TouchInfo touch;

	// Token: 0x04002B82 RID: 11138
	private bool dragging;

	// Token: 0x04002B83 RID: 11139
	private float jumpTime;

	// Token: 0x04002B84 RID: 11140
	private Vector3 startPos;

	// Token: 0x04002B85 RID: 11141
	private float onTimer;

	// Token: 0x04002B86 RID: 11142
	private float smoothAngleVelocity;

	// Token: 0x04002B87 RID: 11143
	private bool onAnimal;

	// Token: 0x04002B88 RID: 11144
	private bool snap;

	// Token: 0x04002B89 RID: 11145
	private AnimationListToyBox animList;

	// Token: 0x04002B8A RID: 11146
	private SpineAni currentlyPlaying;
}
