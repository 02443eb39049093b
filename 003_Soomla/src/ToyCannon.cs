using System;
using UnityEngine;

// Token: 0x020007EB RID: 2027
public class ToyCannon : ToyBase
{
	// Token: 0x060026A6 RID: 9894 RVA: 0x0000D74C File Offset: 0x0000B94C
	public override void Awake()
	{
		base.Awake();
	}

	// Token: 0x060026A7 RID: 9895 RVA: 0x00135BB0 File Offset: 0x00133DB0
	public override void EndRemove()
	{
		if (this.shootFx != null)
		{
			UnityEngine.Object.Instantiate<GameObject>(this.shootFx, this.toySnapPosition);
		}
		this.hoverFeedback.canHover = true;
		this.hoverFeedback.GetComponent<Collider2D>().enabled = true;
		this.cannonState = CannonStates.Idle;
		this.state = ToyState.Removed;
		this.animal = this.animalGameObject.GetComponent<AnimalBehaviour>();
		this.animalGameObject.transform.SetParent(World.instance.gameParent, true);
		this.animalGameObject.transform.eulerAngles = new Vector3(0f, 0f, 0f);
		this.animal.SetState(AnimalState.MidAir);
		this.animal.coolDownTimer.StartTimer(base.gameObject, this.coolDownTime);
		this.animalGameObject.GetComponent<SphereCollider>().enabled = true;
		Rigidbody animalBody = this.animalGameObject.GetComponent<Rigidbody>();
		animalBody.useGravity = true;
		animalBody.isKinematic = false;
		if (this.pivotRotTransform.eulerAngles.z == 0f)
		{
			this.pivotRotTransform.eulerAngles = new Vector3(0f, 0f, 0.5f);
		}
		animalBody.AddForce(this.pivotRotTransform.up * this.shootForce - Vector3.forward * 2f, ForceMode.Impulse);
		this.animalGameObject = null;
		this.animal = null;
		SoundController.instance.PlaySound(Sounds.CannonShoot, 1f, false, 0f, 0f);
	}

	// Token: 0x060026A8 RID: 9896 RVA: 0x0000D6B6 File Offset: 0x0000B8B6
	public override void BeginRemove()
	{
	}

	// Token: 0x060026A9 RID: 9897 RVA: 0x0000D754 File Offset: 0x0000B954
	public override void BeginEquip(GameObject obj)
	{
		base.BeginEquip(obj);
		this.animalGameObject.transform.SetParent(base.transform, true);
	}

	// Token: 0x060026AA RID: 9898 RVA: 0x00135D08 File Offset: 0x00133F08
	public override void OnTouch(TouchInfo _touch)
	{
		base.OnTouch(_touch);
		if (this.animal == null || InputManager.instance.camMov.dragging)
		{
			return;
		}
		this.touch = _touch;
		this.dragging = true;
	}

	// Token: 0x060026AB RID: 9899 RVA: 0x0000D774 File Offset: 0x0000B974
	public override void EndEquip()
	{
		base.EndEquip();
		this.cannonState = CannonStates.Ready;
	}

	// Token: 0x060026AC RID: 9900 RVA: 0x0000F014 File Offset: 0x0000D214
	public override void Update()
	{
		base.Update();
	}

	// Token: 0x060026AD RID: 9901 RVA: 0x00135D5C File Offset: 0x00133F5C
	public override void EquipedUpdate()
	{
		base.EquipedUpdate();
		if (!this.dragging)
		{
			return;
		}
		if (this.touch.touch.phase == TouchPhase.Ended)
		{
			this.dragging = false;
			this.EndRemove();
			return;
		}
		Vector2 toTouch = this.touch.pos - this.pivotRotTransform.position;
		Vector2 aimDirection = new Vector2(Mathf.Clamp(toTouch.x, -1f, 0.4f), Mathf.Clamp(toTouch.y, 0.8f, 5f));
		this.fakePivot.up = aimDirection;
		this.pivotRotTransform.eulerAngles = new Vector3(0f, 0f, Mathf.SmoothDampAngle(this.pivotRotTransform.eulerAngles.z, this.fakePivot.eulerAngles.z, ref this.rotationVelocity, this.smoothTime));
		this.animalGameObject.transform.position = this.toySnapPosition.position;
		this.animalGameObject.transform.rotation = this.toySnapPosition.rotation;
	}

	// Token: 0x04002B99 RID: 11161
	public CannonStates cannonState;

	// Token: 0x04002B9A RID: 11162
	public float dragMultiplier = 4f;

	// Token: 0x04002B9B RID: 11163
	private TouchInfo touch;

	// Token: 0x04002B9C RID: 11164
	private bool dragging;

	// Token: 0x04002B9D RID: 11165
	public Transform pokeTransform;

	// Token: 0x04002B9E RID: 11166
	public Transform pivotRotTransform;

	// Token: 0x04002B9F RID: 11167
	public float shootForce;

	// Token: 0x04002BA0 RID: 11168
	private float rotationVelocity;

	// Token: 0x04002BA1 RID: 11169
	public GameObject shootFx;

	// Token: 0x04002BA2 RID: 11170
	public Transform fakePivot;
}
