/*
 * Runs a cannon toy built on ToyBase. Equipping parents the animal to the cannon. The inherited
 * timer calls BeginRemove, which is empty here, so the animal stays loaded until the player acts.
 * Dragging aims the barrel toward the touch, and releasing fires the animal through EndRemove as a
 * physics impulse along the barrel.
 */
using System;
using UnityEngine;

public class ToyCannon : ToyBase
{
	public override void Awake()
	{
		base.Awake();
	}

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
		// The animal is unparented from the cannon back to the game root, keeping its world
		// position.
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
		// Impulse is the barrel's up direction × shootForce, minus 2 along z.
		animalBody.AddForce(this.pivotRotTransform.up * this.shootForce - Vector3.forward * 2f, ForceMode.Impulse);
		this.animalGameObject = null;
		this.animal = null;
		SoundController.instance.PlaySound(Sounds.CannonShoot, 1f, false, 0f, 0f);
	}

	public override void BeginRemove()
	{
	}

	public override void BeginEquip(GameObject obj)
	{
		base.BeginEquip(obj);
		this.animalGameObject.transform.SetParent(base.transform, true);
	}

	public override void OnTouch(TouchInfo _touch)
	{
		base.OnTouch(_touch);
		// A drag starts only when the cannon is loaded and the camera is not being dragged.
		if (this.animal == null || InputManager.instance.camMov.dragging)
		{
			return;
		}
		this.touch = _touch;
		this.dragging = true;
	}

	public override void EndEquip()
	{
		base.EndEquip();
		this.cannonState = CannonStates.Ready;
	}

	public override void Update()
	{
		base.Update();
	}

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
		// The aim vector runs from pivot to touch, with x clamped to [-1, 0.4] and y to [0.8, 5],
		// so the barrel always points upward within a limited arc. For example, an offset of (3,
		// 0.2) becomes (0.4, 0.8). fakePivot turns this into a target angle that the real pivot
		// eases toward.
		Vector2 toTouch = this.touch.pos - this.pivotRotTransform.position;
		Vector2 aimDirection = new Vector2(Mathf.Clamp(toTouch.x, -1f, 0.4f), Mathf.Clamp(toTouch.y, 0.8f, 5f));
		this.fakePivot.up = aimDirection;
		this.pivotRotTransform.eulerAngles = new Vector3(0f, 0f, Mathf.SmoothDampAngle(this.pivotRotTransform.eulerAngles.z, this.fakePivot.eulerAngles.z, ref this.rotationVelocity, this.smoothTime));
		// The animal is pinned to the barrel's snap point every frame while loaded.
		this.animalGameObject.transform.position = this.toySnapPosition.position;
		this.animalGameObject.transform.rotation = this.toySnapPosition.rotation;
	}

	public CannonStates cannonState;

	public float dragMultiplier = 4f;

	private TouchInfo touch;

	private bool dragging;

	public Transform pokeTransform;

	public Transform pivotRotTransform;

	public float shootForce;

	private float rotationVelocity;

	public GameObject shootFx;

	public Transform fakePivot;
}
