using UnityEngine;

// Token: 0x020007F6 RID: 2038
public class ToyRockingHorse : ToyBase
{
	// Token: 0x060026CB RID: 9931 RVA: 0x0000F014 File Offset: 0x0000D214
	public override void Awake()
	{
		base.Awake();
		this.touchTimer = 3f;
	}

	// Token: 0x060026CC RID: 9932 RVA: 0x0000D774 File Offset: 0x0000B974
	public override void EndRemove()
	{
		base.EndRemove();
	}

	// Token: 0x060026CD RID: 9933 RVA: 0x0000F027 File Offset: 0x0000D227
	public override void BeginRemove()
	{
		base.BeginRemove();
		this.rocking = false;
	}

	// Token: 0x060026CE RID: 9934 RVA: 0x00005657 File Offset: 0x00003857
	public override void BeginEquip(GameObject obj)
	{
		base.BeginEquip(obj);
	}

	// Token: 0x060026CF RID: 9935 RVA: 0x00136790 File Offset: 0x00134990
	public override void OnTouch(TouchInfo _touch)
	{
		base.OnTouch(_touch);
		if (this.animal == null)
		{
			return;
		}
		this.touchTimer = 5f;
		this.equipedTimer = 0f;
		this.rotationMultiplierMultiplier = 2f;
		this.rotationMultiplierTimer = 2f;
	}

	// Token: 0x060026D0 RID: 9936 RVA: 0x0000F03C File Offset: 0x0000D23C
	public override void EndEquip()
	{
		base.EndEquip();
		this.rocking = true;
		this.animal.PlayAnimation(this.animal.animList.SwingLeft, Direction.Right);
	}

	// Token: 0x060026D1 RID: 9937 RVA: 0x001367F4 File Offset: 0x001349F4
	public override void Update()
	{
		base.Update();
		if (this.rotationMultiplierTimer > 0f)
		{
			this.rotationMultiplierTimer -= Time.deltaTime * 2f;
			if (this.rotationMultiplierTimer <= 0f)
			{
				this.rotationMultiplierMultiplier = 1f;
			}
		}
		if (this.touchTimer > 0f)
		{
			this.touchTimer -= Time.deltaTime;
		}
		this.pivotTransform.eulerAngles = new Vector3(0f, 0f, Mathf.SmoothDampAngle(this.pivotTransform.eulerAngles.z, (this.rocking || this.touchTimer > 0f) ? (Mathf.Sin(Time.time * this.speedMultiplier) * this.rotationMultiplier * this.rotationMultiplierMultiplier) : 1f, ref this.velocity, this.smoothTime));
		this.UpdateSound();
	}

	// Token: 0x060026D2 RID: 9938 RVA: 0x001368E0 File Offset: 0x00134AE0
	private void UpdateSound()
	{
		if (this.collisionBase.activeCollider != null)
		{
			if (this.collisionBase.activeCollider.name == "left")
			{
				SoundController.instance.PlaySound(Sounds.RockingHorseBack, 1f, true, base.transform.position.x, 0f);
				if (this.animal != null)
				{
					SoundController.instance.PlaySound(Sounds.AnimalHappy, 1f, true, base.transform.position.x, 0f);
				}
			}
			else if (this.collisionBase.activeCollider.name == "right")
			{
				SoundController.instance.PlaySound(Sounds.RockingHorseForth, 1f, true, base.transform.position.x, 0f);
				if (this.animal != null)
				{
					SoundController.instance.PlaySound(Sounds.AnimalHappy, 1f, true, base.transform.position.x, 0f);
				}
			}
			this.collisionBase.SetCollider(null);
		}
	}

	// Token: 0x060026D3 RID: 9939 RVA: 0x000105FD File Offset: 0x0000E7FD
	public override void EquipedUpdate()
	{
		base.EquipedUpdate();
		this.animalGameObject.transform.position = this.toySnapPosition.position;
		this.animalGameObject.transform.rotation = this.toySnapPosition.rotation;
	}

	// Token: 0x04002BDB RID: 11227
	public float rotationMultiplier = 25f;

	// Token: 0x04002BDC RID: 11228
	public float speedMultiplier = 2f;

	// Token: 0x04002BDD RID: 11229
	private float rotationMultiplierMultiplier = 1f;

	// Token: 0x04002BDE RID: 11230
	private bool rocking;

	// Token: 0x04002BDF RID: 11231
	private float velocity;

	// Token: 0x04002BE0 RID: 11232
	public Transform pivotTransform;

	// Token: 0x04002BE1 RID: 11233
	private float rotationMultiplierTimer;

	// Token: 0x04002BE2 RID: 11234
	private float touchTimer;

	// Token: 0x04002BE3 RID: 11235
	public CollisionBase collisionBase;
}
