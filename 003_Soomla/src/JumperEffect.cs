/*
 * Registers its transform with JumperController while enabled, so world shifts move it along.
 */
using UnityEngine;

public class JumperEffect : MonoBehaviour
{
	private void OnEnable()
	{
		JumperController.instance.transformsToReposition.Add(base.transform);
	}

	private void OnDisable()
	{
		JumperController.instance.transformsToReposition.Remove(base.transform);
	}
}
