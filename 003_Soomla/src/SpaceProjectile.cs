/*
 * Moves the projectile along its own right axis at moveSpeed units per second.
 */
using UnityEngine;

public class SpaceProjectile : MonoBehaviour
{
	public float moveSpeed = 2;

    void Update()
    {
		transform.position += transform.right * (Time.deltaTime * moveSpeed);
    }
}
