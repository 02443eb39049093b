/*
 * A coin for JumperControllerV2 that registers for world shifts while enabled and pulses its
 * horizontal scale between −1 and 1.
 */
using UnityEngine;

public class JumperCoinV2 : MonoBehaviour {
	private bool taken;
	private void OnEnable()
	{
		JumperControllerV2.instance.transformsToReposition.Add(this.transform);
	}
	private void OnDisable()
	{
		JumperControllerV2.instance.transformsToReposition.Remove(this.transform);
	}
	private void Update()
	{
		this.transform.localScale = new Vector3(Mathf.Sin(Time.time * 4f), 1f, 1f);
	}
}
