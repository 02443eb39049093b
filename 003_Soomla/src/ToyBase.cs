using System;
using UnityEngine;

// Token: 0x020007E8 RID: 2024
public class ToyBase : MonoBehaviour, ITouchable
{
	public virtual void Start()
	{
	}

	// Token: 0x06002683 RID: 9859 RVA: 0x000106F4 File Offset: 0x0000E8F4
	public virtual void Awake()
	{
		this.state = ToyState.Empty;
		this.jumpState = AnimalJumpState.InAir;
	}

	// Token: 0x06002684 RID: 9860 RVA: 0x00134A38 File Offset: 0x00132C38
	private void OnDisable()
	{
		if (this.animal != null && this.animal.state == AnimalState.InToy)
		{
			this.animal.transform.position = this.beginPos;
		}
	}

	// Token: 0x06002685 RID: 9861 RVA: 0x0000D6B6 File Offset: 0x0000B8B6
	public virtual void BeginToyAnimation()
	{
	}

	// Token: 0x06002686 RID: 9862 RVA: 0x0000D6B6 File Offset: 0x0000B8B6
	public virtual void StopToyAnimation()
	{
	}

	// Token: 0x06002687 RID: 9863 RVA: 0x00134A90 File Offset: 0x00132C90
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
		if (animal.state == AnimalState.GetBackUp)
		{
			this.equipType = EquipType.Force;
			this.jump = false;
		}
		animal.UseToy(this);
		this.BeginEquip(animal.gameObject);
		return true;
	}

	// Token: 0x06002688 RID: 9864 RVA: 0x00134B10 File Offset: 0x00132D10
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
		this.beginPos.z = Mathf.Clamp(this.beginPos.z, -4f, 1.5f);
		this.beginPos.y = World.instance.GetYFromZ(this.beginPos.z);
		this.startPos = this.animalGameObject.transform.position;
		this.jumpTime = 0f;
		this.jumpState = AnimalJumpState.Start;
		this.animal.animList.TrackMovement.setTimeScale(2f);
		if (this.jump)
		{
			this.animationTrack = this.animal.animController.PlayAnimation(this.animal.animList.Squat, false, Direction.Neutral);
			this.jumpState = AnimalJumpState.Start;
		}
		this.state = ToyState.Equipping;
		if (this.hoverFeedback != null)
		{
			this.hoverFeedback.canHover = false;
		}
	}

	// Token: 0x06002689 RID: 9865 RVA: 0x0000D6B6 File Offset: 0x0000B8B6
	public virtual void JumpEnded()
	{
	}

	// Token: 0x0600268A RID: 9866 RVA: 0x00134C88 File Offset: 0x00132E88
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

	// Token: 0x0600268B ID: 9867 RVA: 0x00134E28 File Offset: 0x00133028
	public bool AnimateFromTo(Vector3 _startPos, Vector3 _endPos, float rotation = 0f)
	{
		if (this.freezeRotation)
		{
			rotation = 0f;
		}
		if (this.jumpTime <= 0f)
		{
			SoundController.instance.PlaySound(Sounds.AnimalJump, 2f, true, base.transform.position.x, 0f);
		}
		this.jumpTime += Time.deltaTime * 1.5f;
		this.animalGameObject.transform.position = World.Parabola(this.startPos, _endPos, this.jumpHeight, this.jumpTime);
		this.animalGameObject.transform.eulerAngles = new Vector3(0f, 0f, Mathf.SmoothDampAngle(this.animalGameObject.transform.eulerAngles.z, rotation, ref this.smoothAngleVelocity, this.smoothTime));
		if (this.jumpTime >= 1f)
		{
			SoundController.instance.PlaySound(Sounds.AnimalDrop, 1f, true, base.transform.position.x, 0f);
		}
		return this.jumpTime >= 1f;
	}

	// Token: 0x0600268C RID: 9868 RVA: 0x00134F6C File Offset: 0x0013316C
	public virtual void EndEquip()
	{
		this.hoverFeedback.GetComponent<Collider2D>().enabled = false;
		this.animal.animController.PlayRandomAnimation(this.animal.animList.actionClickEmotions, false, Direction.Neutral);
		this.animal.animController.AddToPlaySequence(this.animal.animList.Neutral, true, 0f, Direction.Neutral);
		this.animal.animController.PlayAnimation(this.animal.animList.Idle, true, Direction.Neutral);
		this.state = ToyState.Equipped;
	}

	// Token: 0x0600268D RID: 9869 RVA: 0x0013500C File Offset: 0x0013320C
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

	// Token: 0x0600268E RID: 9870 RVA: 0x001350F4 File Offset: 0x001332F4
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
				this.jumpState = AnimalJumpState.InAir;
			}
		}
		else
		{
			this.EndRemove();
			this.jumpState = AnimalJumpState.InAir;
		}
	}

	// Token: 0x0600268F RID: 9871 RVA: 0x00135278 File Offset: 0x00133478
	public virtual void EndRemove()
	{
		this.hoverFeedback.GetComponent<Collider2D>().enabled = true;
		this.jump = false;
		this.state = ToyState.Removed;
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

	// Token: 0x06002690 RID: 9872 RVA: 0x0000F56C File Offset: 0x0000D76C
	public void SetEmpty()
	{
		this.state = ToyState.Empty;
	}

	// Token: 0x06002691 RID: 9873 RVA: 0x0000F575 File Offset: 0x0000D775
	public virtual void EquipedUpdate()
	{
		this.equipedTimer += Time.deltaTime;
		if (this.equipedTimer >= this.timeInToy)
		{
			this.BeginRemove();
			this.equipedTimer = 0f;
		}
	}

	// Token: 0x06002692 RID: 9874 RVA: 0x0000F5AA File Offset: 0x0000D7AA
	public virtual void RemovedUpdate()
	{
		this.SetEmpty();
	}

	// Token: 0x06002693 RID: 9875 RVA: 0x0013537C File Offset: 0x0013357C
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

	// Token: 0x06002694 RID: 9876 RVA: 0x001353CC File Offset: 0x001335CC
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

	// Token: 0x06002695 RID: 9877 RVA: 0x00135448 File Offset: 0x00133648
	public virtual void OnTriggerEnter(Collider other)
	{
		AnimalBehaviour animal = other.gameObject.GetComponent<AnimalBehaviour>();
		if (animal == null)
		{
			return;
		}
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

	// Token: 0x06002696 RID: 9878 RVA: 0x0000D6B6 File Offset: 0x0000B8B6
	public virtual void OnTriggerStay(Collider other)
	{
	}

	// Token: 0x06002697 RID: 9879 RVA: 0x0000F5B3 File Offset: 0x0000B7B3
	public virtual void OnCollisionEnter(Collision col)
	{
		this.OnTriggerEnter(col.collider);
	}

	// Token: 0x06002698 RID: 9880 RVA: 0x0000F5C1 File Offset: 0x0000B7C1
	public virtual void OnCollisionStay(Collision col)
	{
		this.OnTriggerStay(col.collider);
	}

	// Token: 0x04002B59 RID: 11097
	[HideInInspector]
	public float jumpTime;

	// Token: 0x04002B5A RID: 11098
	[HideInInspector]
	public Vector3 startPos;

	// Token: 0x04002B5B RID: 11099
	public float jumpSpeed = 1f;

	// Token: 0x04002B5C RID: 11100
	public float jumpHeight = 2f;

	// Token: 0x04002B5D RID: 11101
	public float timeInToy = 5f;

	// Token: 0x04002B5E RID: 11102
	public int zOrderInToy = 2;

	// Token: 0x04002B5F RID: 11103
	public bool freezeRotation;

	// Token: 0x04002B60 RID: 11104
	public bool playEquipLand = true;

	// Token: 0x04002B61 RID: 11105
	public ToyState state;

	// Token: 0x04002B62 RID: 11106
	public EquipType equipType;

	// Token: 0x04002B63 RID: 11107
	public float equipedTimer;

	// Token: 0x04002B64 RID: 11108
	protected float animPhase;

	// Token: 0x04002B65 RID: 11109
	[HideInInspector]
	public float coolDownTimer;

	// Token: 0x04002B66 RID: 11110
	public float coolDownTime = 5f;

	// Token: 0x04002B67 RID: 11111
	public Vector3 beginPos;

	// Token: 0x04002B68 RID: 11112
	public ToyType toy_type;

	// Token: 0x04002B69 RID: 11113
	[HideInInspector]
	public AnimalBehaviour animal;

	// Token: 0x04002B6A RID: 11114
	public Transform toySnapPosition;

	// Token: 0x04002B6B RID: 11115
	[HideInInspector]
	public GameObject animalGameObject;

	// Token: 0x04002B6C RID: 11116
	[HideInInspector]
	public GameObject spineObject;

	// Token: 0x04002B6D RID: 11117
	[HideInInspector]
	public int clickCounter;

	// Token: 0x04002B6E RID: 11118
	public float smoothTime;

	// Token: 0x04002B6F RID: 11119
	private Vector3 smoothVelocity;

	// Token: 0x04002B70 RID: 11120
	[HideInInspector]
	public float smoothAngleVelocity;

	// Token: 0x04002B71 RID: 11121
	public SpineAnimationsController animController;

	// Token: 0x04002B72 RID: 11122
	public Animator animator;

	// Token: 0x04002B73 RID: 11123
	public Collider toyCollider;

	// Token: 0x04002B74 RID: 11124
	protected AnimalJumpState jumpState;

	// Token: 0x04002B75 RID: 11125
	[HideInInspector]
	public Spine.TrackEntry animationTrack;

	// Token: 0x04002B76 RID: 11126
	[HideInInspector]
	public bool jump;

	private TouchInfo hoverTouch;

	private bool hoveringTouch;

	public HoverFeedback hoverFeedback;
}
