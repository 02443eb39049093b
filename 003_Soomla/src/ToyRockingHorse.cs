/*
 * Runs a rocking horse on ToyBase. The pivot swings on a sine wave while an animal rides or a
 * touch timer is running, and otherwise eases to 1 degree. Because touchTimer starts at 3 in
 * Awake, the horse rocks for 3 s at first. A tap while ridden extends the ride and briefly doubles
 * the swing, and contacts reported by collisionBase play creak sounds.
 */
using UnityEngine;

public class ToyRockingHorse : ToyBase
{
	public override void Awake()
	{
		base.Awake();
		this.touchTimer = 3f;
	}

	public override void EndRemove()
	{
		base.EndRemove();
	}

	public override void BeginRemove()
	{
		base.BeginRemove();
		this.rocking = false;
	}

	public override void BeginEquip(GameObject obj)
	{
		base.BeginEquip(obj);
	}

	public override void OnTouch(TouchInfo _touch)
	{
		base.OnTouch(_touch);
		if (this.animal == null)
		{
			return;
		}
		// Rocking continues for 5 s after the animal leaves, the ride timer restarts, and the
		// amplitude doubles. rotationMultiplierTimer falls at 2× speed, so the doubling lasts 1 s.
		this.touchTimer = 5f;
		this.equipedTimer = 0f;
		this.rotationMultiplierMultiplier = 2f;
		this.rotationMultiplierTimer = 2f;
	}

	public override void EndEquip()
	{
		base.EndEquip();
		this.rocking = true;
		this.animal.PlayAnimation(this.animal.animList.SwingLeft, Direction.Right);
	}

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
		// The target angle is sin(time × speedMultiplier) × rotationMultiplier × its multiplier,
		// which is ±25 degrees by default and ±50 after a tap. For example, sin = 0.5 gives 12.5
		// degrees.
		this.pivotTransform.eulerAngles = new Vector3(0f, 0f, Mathf.SmoothDampAngle(this.pivotTransform.eulerAngles.z, (this.rocking || this.touchTimer > 0f) ? (Mathf.Sin(Time.time * this.speedMultiplier) * this.rotationMultiplier * this.rotationMultiplierMultiplier) : 1f, ref this.velocity, this.smoothTime));
		this.UpdateSound();
	}

	/// <summary>
	/// A collider named "left" or "right" plays the back or forth creak, plus a happy sound when
	/// ridden. The collider is then cleared so each contact plays once.
	/// </summary>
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

	public override void EquipedUpdate()
	{
		base.EquipedUpdate();
		this.animalGameObject.transform.position = this.toySnapPosition.position;
		this.animalGameObject.transform.rotation = this.toySnapPosition.rotation;
	}

	public float rotationMultiplier = 25f;

	public float speedMultiplier = 2f;

	private float rotationMultiplierMultiplier = 1f;

	private bool rocking;

	private float velocity;

	public Transform pivotTransform;

	private float rotationMultiplierTimer;

	private float touchTimer;

	public CollisionBase collisionBase;
}
