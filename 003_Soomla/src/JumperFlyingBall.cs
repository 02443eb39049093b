/*
 * A spawned ball that follows JumperController's world shifts while enabled and grows from zero
 * scale to full size, easing in over about smoothTime.
 */
using UnityEngine;

public class JumperFlyingBall : MonoBehaviour
{
	private float scaleVel;

	private float scale;

	public float smoothTime = 0.1f;

	private void OnEnable()
	{
		JumperController.instance.transformsToReposition.Add(base.transform);
	}

	private void OnDisable()
	{
		JumperController.instance.transformsToReposition.Remove(base.transform);
	}

	private void Awake()
	{
		base.transform.localScale = new Vector3(0f, 0f, 0f);
	}

	private void Update()
	{
		scale = Mathf.SmoothDamp(scale, 1f, ref scaleVel, smoothTime);
		base.transform.localScale = new Vector3(scale, scale, scale);
	}
}
