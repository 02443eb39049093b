/*
 * A ball that can be dragged and thrown, and registers itself as World.instance.ball. OnTouch
 * starts a drag: gravity and the bounce material are turned off, and FixedUpdate steers the ball
 * toward the touch by setting its velocity. Update pans the camera near the screen edges and, when
 * the touch ends, caps the throw speed and restores gravity and the material. While the ball is
 * loose, floor contact holds its depth and hits on animals notify them.
 */
using UnityEngine;

public class ToyBall : MonoBehaviour, ITouchable {
	public float impulse = 2f, maxThrowVelocity = 12f;
	public Rigidbody rb;
	public SphereCollider sphereCollider;
	public PhysicMaterial pMat;

	public Transform pivotTransform;
	public float offsetY;
	public bool offset;

	TouchInfo touch;
	bool dragging;

	float lastZ;
	public float interestTimer = 0;

	void Start(){
		World.instance.ball = this;
	}

	public virtual void OnTouch(TouchInfo _touch){
		touch = _touch;
		dragging = true;
		rb.useGravity = false;
		sphereCollider.sharedMaterial = null;
		// interestTimer starts at 5 on each grab and counts down in Update only while the ball is
		// not being dragged.
		interestTimer = 5;

		// With offset set, the collider center and pivot move to the origin and the ball is raised
		// by offsetY. Release reverses all three steps.
		if (offset) {
			if (sphereCollider != null) {
				sphereCollider.center = Vector3.zero;
			}
			pivotTransform.localPosition = Vector3.zero;
			transform.position += transform.up * offsetY;
		}
	}

	void OnCollisionStay(Collision collision){
		if (dragging)
		return;
		
		if (collision.gameObject.CompareTag("Bottom")){
			//Fix ball on the ground
			Vector3 velocity = rb.velocity;
			velocity.z = 0;
			rb.velocity = velocity;

			Vector3 position = rb.position;
			// lastZ is recorded each FixedUpdate. On the floor the ball is put back to that depth
			// and its z velocity is zeroed, so contact doesn't push it in or out.
			position.z = lastZ;
			rb.position = position;
		}
	}

	void OnCollisionEnter(Collision collision){
		if (dragging)
		return;

		// The volume scales with impact speed: a hit at 7.5 units/s plays at 0.5.
		SoundController.instance.PlaySound(Sounds.BallHit, collision.relativeVelocity.magnitude / 15, true, transform.position.x);

		if (collision.gameObject.CompareTag("Bottom")){
			//Fix ball on the ground
			Vector3 velocity = rb.velocity;
			velocity.z = 0;
			rb.velocity = velocity;

			Vector3 position = rb.position;
			position.z = lastZ;
			rb.position = position;
		}

		if (collision.gameObject.CompareTag("Animal")) {
			AnimalBehaviour animal = collision.gameObject.GetComponent<AnimalBehaviour>();
			animal.AnimalCollision();

			if (animal.interestedInBall)
				rb.AddForce(collision.contacts[0].normal * impulse + Vector3.up * (impulse*0.5f), ForceMode.Impulse);
		}
	}

	void Update(){
		if (!dragging) {
			if(interestTimer > 0)
			interestTimer -= Time.deltaTime;
			return;
		}

		// The outer 128 pixels on each side pan the camera. A finger 64 px from the right edge
		// gives diff 0.5, or 8 units per second.
		if (touch.touch.position.x > Screen.width - 128) {
			float diff = (touch.touch.position.x - (Screen.width - 128)) / 128;
			World.instance.camMovement.MovePosition(Time.deltaTime * 16 * diff);
		}
		else if (touch.touch.position.x < 128) {
			float diff = (128 - touch.touch.position.x) / 128;
			World.instance.camMovement.MovePosition(-Time.deltaTime * 16 * diff);
		}

		if (touch.touch.phase == TouchPhase.Ended){
			touch = null;
			dragging = false;
			// On release the direction is kept and the speed is capped: a speed of 20 becomes 12
			// when maxThrowVelocity is 12.
			rb.velocity = rb.velocity.normalized * Mathf.Min(rb.velocity.magnitude, maxThrowVelocity);
			rb.useGravity = true;
			sphereCollider.sharedMaterial = pMat;

			if (offset) {
				if (sphereCollider != null) {
					sphereCollider.center = Vector3.up * offsetY;
				}
				pivotTransform.localPosition = Vector3.up * offsetY;
				transform.position -= transform.up * offsetY;
			}

		}
	}

	void FixedUpdate () {
		lastZ = rb.position.z;

		if (dragging) {
			 Vector3 targetPosition = touch.pos;
			 targetPosition.z = transform.position.z;
			 Vector3 diff = targetPosition - transform.position;
			 // The velocity is 20 times the gap to the touch, so a ball 0.5 units away moves at 10
			 // units/s, and z is left unchanged.
			 rb.velocity = diff*20;
		}
		else {
			 Vector3 pos = rb.transform.position;
			 // A loose ball's depth is kept within [-6, 1].
			 rb.transform.position = new Vector3(pos.x, pos.y, Mathf.Clamp(pos.z, -6f, 1f));
		}
	}
}
