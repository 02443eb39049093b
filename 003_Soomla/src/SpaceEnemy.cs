/*
 * Moves an enemy left at a steady speed while it bobs on a sine wave, and destroys it when it
 * collides with an object tagged Projectile.
 */
using UnityEngine;

public class SpaceEnemy : MonoBehaviour
{
	private float startY;

	public float moveSpeed;

	public float yFreq;
	public float yAmplitude;
	private float timer;

    private void Awake()
    {
		startY = transform.position.y;
    }

    private void Update()
    {
		timer += Time.deltaTime;

		Vector3 newPos = transform.position;

		newPos.x -= Time.deltaTime * moveSpeed;
		// Subtracting half the amplitude shifts the wave down, so with yAmplitude 2 it spans
		// startY - 3 to startY + 1.
		newPos.y = startY + Mathf.Sin(timer * yFreq) * yAmplitude - (yAmplitude / 2);

		transform.position = newPos;
	}

	private void OnCollisionEnter2D(Collision2D other)
	{
		if(other.gameObject.CompareTag("Projectile"))
        {
			Destroy(this.gameObject);
		}

    }
}
