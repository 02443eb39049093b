/*
 * Runs a plane toy on ToyBase with its own Spine and Animator animations, sound and two particle
 * effects. How long the animal rides depends on how it boarded: timeInToySelf when it jumped in,
 * timeInToyDragged otherwise. Flight starts when equipping ends only for Force equips. An
 * Auto-equipped animal waits for a tap, which starts flight, resets the ride timer and switches to
 * the dragged duration.
 */
using Spine.Unity;
using UnityEngine;

public class ToyPlane : ToyBase
{
	public override void Awake()
	{
		base.Awake();
		this.animController = new SpineAnimationsController(this.spineObject.GetComponent<SkeletonAnimation>());
		this.StopFx();
	}

	private void StartFx()
	{
		// Clearing before Play restarts both effects from empty.
		this.fxNote1.Clear();
		this.fxNote2.Clear();
		this.fxNote1.Play();
		this.fxNote2.Play();
	}

	private void StopFx()
	{
		this.fxNote1.Stop();
		this.fxNote2.Stop();
	}

	public override void EndEquip()
	{
		base.EndEquip();
		if (this.equipType == EquipType.Force)
		{
			this.BeginToyAnimation();
		}
	}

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

	public override void EndRemove()
	{
		base.EndRemove();
		this.StopToyAnimation();
	}

	public override void BeginToyAnimation()
	{
		SpineAni spineAni = this.animController.AddRef(this.spinePlaneEquiped, 0);
		this.animController.PlayAnimation(spineAni, true, Direction.Left);
		this.animator.Play(this.planeEquiped.name);
		this.animal.PlayAnimation(this.animal.animList.Airplane, Direction.Left);
		SoundController.instance.PlaySound(Sounds.Plane, 0.75f, true, base.transform.position.x, 0f);
		this.StartFx();
	}

	public override void StopToyAnimation()
	{
		SpineAni spineAni = this.animController.AddRef(this.spinePlaneIdle, 0);
		this.animController.PlayAnimation(spineAni, true, Direction.Left);
		this.animator.Play("empty");
		this.StopFx();
	}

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

	public override void EquipedUpdate()
	{
		base.EquipedUpdate();
		// The animal is pinned to the snap point every frame while equipped.
		this.animalGameObject.transform.position = this.toySnapPosition.transform.position;
		this.animalGameObject.transform.rotation = this.toySnapPosition.transform.rotation;
	}

	public Spine.Unity.AnimationReferenceAsset spinePlaneIdle;

	public Spine.Unity.AnimationReferenceAsset spinePlaneEquiped;

	public AnimationClip planeEquiped;

	public ParticleSystem fxNote1;

	public ParticleSystem fxNote2;

	public float timeInToySelf = 5f;

	public float timeInToyDragged = 10f;
}
