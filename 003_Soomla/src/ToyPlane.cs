using Spine.Unity;
using UnityEngine;

// Token: 0x020007F4 RID: 2036
public class ToyPlane : ToyBase
{
	// Token: 0x060026BF RID: 9919 RVA: 0x00136544 File Offset: 0x00134744
	public override void Awake()
	{
		base.Awake();
		this.animController = new SpineAnimationsController(this.spineObject.GetComponent<SkeletonAnimation>());
		this.StopFx();
	}

	// Token: 0x060026C0 RID: 9920 RVA: 0x00136581 File Offset: 0x00134781
	private void StartFx()
	{
		this.fxNote1.Clear();
		this.fxNote2.Clear();
		this.fxNote1.Play();
		this.fxNote2.Play();
	}

	// Token: 0x060026C1 RID: 9921 RVA: 0x0000E59A File Offset: 0x0000C79A
	private void StopFx()
	{
		this.fxNote1.Stop();
		this.fxNote2.Stop();
	}

	// Token: 0x060026C2 RID: 9922 RVA: 0x0000D774 File Offset: 0x0000B974
	public override void EndEquip()
	{
		base.EndEquip();
		if (this.equipType == EquipType.Force)
		{
			this.BeginToyAnimation();
		}
	}

	// Token: 0x060026C3 RID: 9923 RVA: 0x000105EF File Offset: 0x0000E7EF
	public override void BeginEquip(GameObject obj)
	{
		base.BeginEquip(obj);
		this.timeInToy = this.timeInToySelf;
		if (!this.jump)
		{
			this.timeInToy = this.timeInToyDragged;
		}
		this.animalGameObject.transform.SetSiblingIndex(2);
	}

	// Token: 0x060026C4 RID: 9924 RVA: 0x0000D774 File Offset: 0x0000B974
	public override void EndRemove()
	{
		base.EndRemove();
		this.StopToyAnimation();
	}

	// Token: 0x060026C5 RID: 9925 RVA: 0x001365C0 File Offset: 0x001347C0
	public override void BeginToyAnimation()
	{
		SpineAni spineAni = this.animController.AddRef(this.spinePlaneEquiped, 0);
		this.animController.PlayAnimation(spineAni, true, Direction.Left);
		this.animator.Play(this.planeEquiped.name);
		this.animal.PlayAnimation(this.animal.animList.Airplane, Direction.Left);
		SoundController.instance.PlaySound(Sounds.Plane, 0.75f, true, base.transform.position.x, 0f);
		this.StartFx();
	}

	// Token: 0x060026C6 RID: 9926 RVA: 0x00136650 File Offset: 0x00134850
	public override void StopToyAnimation()
	{
		SpineAni spineAni = this.animController.AddRef(this.spinePlaneIdle, 0);
		this.animController.PlayAnimation(spineAni, true, Direction.Left);
		this.animator.Play("empty");
		this.StopFx();
	}

	// Token: 0x060026C7 RID: 9927 RVA: 0x001366A0 File Offset: 0x001348A0
	public override void OnTouch(TouchInfo _touch)
	{
		base.OnTouch(_touch);
		if (this.state == ToyState.Equipped && this.equipType == EquipType.Auto)
		{
			this.BeginToyAnimation();
			this.equipedTimer = 0f;
			this.timeInToy = this.timeInToyDragged;
			this.equipType = EquipType.Force;
		}
	}

	// Token: 0x060026C8 RID: 9928 RVA: 0x000105FD File Offset: 0x0000E7FD
	public override void EquipedUpdate()
	{
		base.EquipedUpdate();
		this.animalGameObject.transform.position = this.toySnapPosition.transform.position;
		this.animalGameObject.transform.rotation = this.toySnapPosition.transform.rotation;
	}

	// Token: 0x04002BC3 RID: 11203
	public Spine.Unity.AnimationReferenceAsset spinePlaneIdle;

	// Token: 0x04002BC4 RID: 11204
	public Spine.Unity.AnimationReferenceAsset spinePlaneEquiped;

	// Token: 0x04002BC5 RID: 11205
	public AnimationClip planeEquiped;

	// Token: 0x04002BC6 RID: 11206
	public ParticleSystem fxNote1;

	// Token: 0x04002BC7 RID: 11207
	public ParticleSystem fxNote2;

	// Token: 0x04002BC8 RID: 11208
	public float timeInToySelf = 5f;

	// Token: 0x04002BC9 RID: 11209
	public float timeInToyDragged = 10f;
}
