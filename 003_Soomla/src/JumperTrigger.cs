/*
 * Invisible trigger that, the first time an Animal-tagged collider enters, launches a flying ball
 * from flyingBallTransform along its up direction at flyingBallVelocity, then destroys itself.
 */
using UnityEngine;

public class JumperTrigger : MonoBehaviour
{
	public SpriteRenderer spriteRend;

	public JumperEvents jumperEvent;

	public Transform flyingBallTransform;

	public float flyingBallVelocity;

	private bool triggered;

	private void Start()
	{
		spriteRend.enabled = false;
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (!triggered && collision.gameObject.CompareTag("Animal"))
		{
			Object.Instantiate(JumperController.instance.prefabFlyingBall, flyingBallTransform.position, Quaternion.identity).GetComponent<Rigidbody2D>().velocity = flyingBallTransform.up * flyingBallVelocity;
			triggered = true;
			Object.Destroy(base.gameObject);
		}
	}
}
