/*
 * A platform that bounces the animal by calling its Jump on contact, with 1.5 times the impulse
 * for trampolines; isBroken platforms also shatter into three physics parts and stop colliding.
 * Its box collider is on only while the animal falls, so the animal passes through it from below.
 * Like coins, it removes itself below the camera or, while levels remain, above the checkpoint.
 */
using UnityEngine;

public class JumperPlatform : MonoBehaviour
{
	public BoxCollider2D myCollider;

	public bool isTrampoline;

	public bool isBroken;

	public bool isCollapsing;

	public float collapseTime;

	public float breakTorque = 10f;

	public float breakImpulse = 1f;

	public Rigidbody2D[] brokenParts;

	public SpriteRenderer spriteRend;

	private bool broken;

	private void Update()
	{
		myCollider.enabled = JumperController.instance.animal.rb.velocity.y < 0f && !broken;
		if (base.transform.position.y + 0.5f < JumperController.instance.gameCamera.transform.position.y - JumperController.instance.gameCamera.orthographicSize)
		{
			Object.Destroy(base.gameObject);
		}
		if (JumperController.instance.jumperLevel < World.toyCount && base.transform.position.y + JumperController.instance.chunkIndex * JumperController.instance.repositionDistance > JumperController.instance.checkpointDistance)
		{
			Object.Destroy(base.gameObject);
		}
	}

	public void Break()
	{
		broken = true;
		myCollider.enabled = false;
		spriteRend.enabled = false;
		// Expects at least three broken parts; each falls with a downward impulse, and parts 0 and
		// 2 spin opposite to part 1.
		for (int i = 0; i < 3; i++)
		{
			brokenParts[i].gameObject.SetActive(value: true);
			brokenParts[i].isKinematic = false;
			brokenParts[i].AddForce(Vector2.down * breakImpulse, ForceMode2D.Impulse);
		}
		brokenParts[0].AddTorque(0f - breakTorque, ForceMode2D.Impulse);
		brokenParts[1].AddTorque(breakTorque, ForceMode2D.Impulse);
		brokenParts[2].AddTorque(0f - breakTorque, ForceMode2D.Impulse);
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		// Contacts made by a circle collider are ignored, so only non-circle colliders can trigger
		// a bounce.
		if (collision.collider as CircleCollider2D)
		{
			return;
		}
		if (collision.gameObject.CompareTag("Animal"))
		{
			if (isBroken)
			{
				Break();
				JumperController.instance.animal.Jump(JumperController.instance.jumperImpulse * (isTrampoline ? 1.5f : 1f));
			}
			else
			{
				JumperController.instance.animal.Jump(JumperController.instance.jumperImpulse * (isTrampoline ? 1.5f : 1f));
			}
		}
	}
}
