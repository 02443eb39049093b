/*
 * Destroys its object once its source stops, but only after playback was seen or flagged.
 */
using UnityEngine;

public class SoundSource : MonoBehaviour {
	public AudioSource source;
	public bool canDestroy;

	void Update()
	{
		if (!source.isPlaying)
		{
			if (canDestroy)
			{
				Destroy(gameObject);
			}
		}
		else
		{
			canDestroy = true;
		}
	}
}
