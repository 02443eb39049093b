/*
 * Drives the player animal. It applies jump impulses, steers left or right from touches, damps
 * horizontal speed, adds extra gravity each physics step, and reports a game over on touching an
 * object tagged JumperBottom. The visible body is detached from the physics object and placed each
 * frame between the last physics position and the current one, then leaned by horizontal speed.
 * Jump does nothing until JumperController.instance has started and while the half-second cooldown
 * runs; platforms call it when the animal lands on them.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;

public class AnimalJumper : MonoBehaviour
{
	public Rigidbody2D rb;

	public float leanMultiplier = 1f;

	public float rotSmoothTime = 0.2f;

	/// <summary>
	/// Velocity reference that SmoothDamp keeps between physics steps while it pulls horizontal
	/// speed toward zero.
	/// </summary>
	private float jumperVel;

	public Transform bodyTransform;

	private Vector3 previousPosition;

	public SkeletonAnimation skelAnim;

	private float jumpCooldown;

	private bool falling;

	private float rotVelocity;

	public CircleCollider2D circleCollider;

	public AudioClip clipJump;

	private void Start()
	{
		// The body is detached so Update can interpolate it apart from the physics transform;
		// JumperController must therefore shift it separately when it recentres the world.
		bodyTransform.SetParent(null);
	}

	public void PlayJumpAnimation()
	{
		// Clearing the track and resetting the pose restarts the squat even if one is already
		// playing; InTheAir is queued to follow it.
		skelAnim.AnimationState.ClearTrack(0);
		skelAnim.Skeleton.SetToSetupPose();
		skelAnim.AnimationState.SetAnimation(0, "Squat", loop: true);
		skelAnim.AnimationState.AddAnimation(0, "InTheAir", true, -1f);
		falling = false;
	}

	public void Jump(float impulse)
	{
		if (JumperController.instance.started && jumpCooldown <= 0f)
		{
			Vector2 velocity = rb.velocity;
			velocity.y = impulse;
			rb.velocity = velocity;
			PlayJumpAnimation();
			// Counted down in Update, so contacts in quick succession within half a second do not
			// stack jumps.
			jumpCooldown = 0.5f;
			SoundController.instance.PlaySound(clipJump);
		}
	}

	private void FixedUpdate()
	{
		bodyTransform.position = base.transform.position;
		// Stored as the start point for Update's interpolation toward the next physics position.
		previousPosition = bodyTransform.position;
		Vector2 velocity = rb.velocity;
		velocity.x = Mathf.SmoothDamp(velocity.x, 0f, ref jumperVel, JumperController.instance.jumperSmoothTime);
		velocity.x = Mathf.Clamp(velocity.x, 0f - JumperController.instance.jumperLimitVel, JumperController.instance.jumperLimitVel);
		rb.velocity = velocity;
		rb.AddForce(Vector2.down * JumperController.instance.jumperGravity);
		// falling is reset to false only in PlayJumpAnimation, so the squat is set once per
		// descent.
		if (!falling && velocity.y < 0f)
		{
			skelAnim.AnimationState.SetAnimation(0, "Squat", loop: true);
			falling = true;
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.CompareTag("JumperBottom"))
		{
			JumperController.instance.GameOver();
		}
	}

	private void Update()
	{
		// The circle collider is enabled only while vertical speed is zero or upward.
		circleCollider.enabled = rb.velocity.y >= 0f;
		if (jumpCooldown > 0f)
		{
			jumpCooldown -= Time.deltaTime;
		}
		// Fraction of a fixed step elapsed since the last physics update: 0.01 s into a 0.02 s
		// step gives 0.5, halfway between the two positions.
		float t = (Time.time - Time.fixedTime) / Time.fixedDeltaTime;
		bodyTransform.position = Vector3.Lerp(previousPosition, base.transform.position, t);
		float leanAngle = rb.velocity.x * (0f - leanMultiplier);
		bodyTransform.eulerAngles = new Vector3(0f, 0f, Mathf.SmoothDampAngle(bodyTransform.eulerAngles.z, leanAngle, ref rotVelocity, rotSmoothTime));
		bool leftPressed = false;
		bool rightPressed = false;
		for (int i = 0; i < Input.touches.Length; i++)
		{
			Vector3 touchPoint = JumperController.instance.gameCamera.ScreenToWorldPoint(Input.touches[i].position);
			PointerEventData pointerEventData = new PointerEventData(JumperController.instance.uiEventSystem);
			pointerEventData.position = Input.touches[i].position;
			System.Collections.Generic.List<RaycastResult> raycastResults = new System.Collections.Generic.List<RaycastResult>();
			JumperController.instance.uiRaycaster.Raycast(pointerEventData, raycastResults);
			// A touch on a UI element tagged Right or Left pushes that way and marks the button as
			// held; any other touch pushes toward the side its world point lies on relative to the
			// animal.
			if (raycastResults.Count > 0)
			{
				if (raycastResults[0].gameObject.CompareTag("Right"))
				{
					rb.AddForce(Vector2.right * JumperController.instance.jumperForce);
					rightPressed = true;
					continue;
				}
				if (raycastResults[0].gameObject.CompareTag("Left"))
				{
					leftPressed = true;
					rb.AddForce(Vector2.left * JumperController.instance.jumperForce);
					continue;
				}
			}
			if (touchPoint.x > base.transform.position.x)
			{
				rb.AddForce(Vector2.right * JumperController.instance.jumperForce);
			}
			else
			{
				rb.AddForce(Vector2.left * JumperController.instance.jumperForce);
			}
		}
		// Buttons are enlarged to 1.25 only in frames where a touch holds them.
		JumperController.instance.btnLeft.transform.localScale = Vector3.one * (leftPressed ? 1.25f : 1f);
		JumperController.instance.btnRight.transform.localScale = Vector3.one * (rightPressed ? 1.25f : 1f);
	}
}
