/*
 * Moves its local position by speed units per second each frame.
 */
using UnityEngine;

public class JumperRocket : MonoBehaviour
{
	public Vector3 speed = Vector3.zero;

	private void Update()
	{
		base.transform.localPosition += speed * Time.deltaTime;
	}
}
