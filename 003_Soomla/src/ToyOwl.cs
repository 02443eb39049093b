/*
 * Runs a draggable owl toy. A touch lifts it, FixedUpdate pulls it toward the finger, and release
 * restores gravity and the physics material. A touch also sets interestTimer to 5, which counts
 * down once it is released. While resting, contact with "Bottom" zeroes z velocity and restores z
 * from the previous physics step, keeping the owl at its depth.
 */
using UnityEngine;

public class ToyOwl : MonoBehaviour, ITouchable
{
	public virtual void OnTouch(TouchInfo _touch)
	{
		this.touch = _touch;
		this.dragging = true;
		this.rb.useGravity = false;
		this.toyOwlCollider.sharedMaterial = null;
		this.interestTimer = 5f;
		// With offset set, the body is raised by offsetY while the pivot moves to zero; release
		// reverses both steps.
		if (this.offset)
		{
			this.pivotTransform.localPosition = Vector3.zero;
			base.transform.position += base.transform.up * this.offsetY;
		}
	}

	private void OnCollisionStay(Collision collision)
	{
		if (this.dragging)
		{
			return;
		}
		if (collision.gameObject.CompareTag("Bottom"))
		{
			Vector3 velocity = this.rb.velocity;
			velocity.z = 0f;
			this.rb.velocity = velocity;
			Vector3 position = this.rb.position;
			position.z = this.lastZ;
			this.rb.position = position;
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (this.dragging)
		{
			return;
		}
		if (collision.gameObject.CompareTag("Bottom"))
		{
			Vector3 velocity = this.rb.velocity;
			velocity.z = 0f;
			this.rb.velocity = velocity;
			Vector3 position = this.rb.position;
			position.z = this.lastZ;
			this.rb.position = position;
		}
	}

	private void Update()
	{
		if (!this.dragging)
		{
			if (this.interestTimer > 0f)
			{
				this.interestTimer -= Time.deltaTime;
			}
			return;
		}
		if (this.touch.touch.phase == TouchPhase.Ended || this.touch.touch.phase == TouchPhase.Canceled)
		{
			this.touch = null;
			this.dragging = false;
			this.rb.useGravity = true;
			this.toyOwlCollider.sharedMaterial = this.pMat;
			if (this.offset)
			{
				this.pivotTransform.localPosition = Vector3.up * this.offsetY;
				base.transform.position -= base.transform.up * this.offsetY;
			}
		}
	}

	private void FixedUpdate()
	{
		// lastZ is recorded every physics step so the Bottom contact handlers can restore it.
		this.lastZ = this.rb.position.z;
		if (!this.dragging)
		{
			return;
		}
		Vector3 pos = this.touch.pos;
		pos.z = base.transform.position.z;
		this.rb.velocity = (pos - base.transform.position) * 20f;
	}

	public Rigidbody rb;

	public Collider toyOwlCollider;

	public PhysicMaterial pMat;

	public Transform pivotTransform;

	public float offsetY;

	public bool offset;

	private TouchInfo touch;

	private bool dragging;

	private float lastZ;

	public float interestTimer;
}
