/*
 * Keeps this object's transform in the controller's reposition list only while the component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class JumperEffectV2 : MonoBehaviour 
{
	void OnEnable()
	{
		JumperControllerV2.instance.transformsToReposition.Add (transform);
	}

	void OnDisable()
	{
		JumperControllerV2.instance.transformsToReposition.Remove (transform);
	}
}
