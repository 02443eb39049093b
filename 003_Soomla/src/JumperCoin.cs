/*
 * A pickup coin that pulses its horizontal scale and removes itself once it is below the camera's
 * bottom edge or, while levels remain, above the checkpoint height. On first contact with an
 * Animal-tagged collider it adds a coin, plays a sound and effect, and destroys itself.
 */
using UnityEngine;

public class JumperCoin : MonoBehaviour
{
	private bool taken;

	private void Update()
	{
		base.transform.localScale = new Vector3(Mathf.Sin(Time.time * 4f), 1f, 1f);
		if (base.transform.position.y + 0.5f < JumperController.instance.gameCamera.transform.position.y - JumperController.instance.gameCamera.orthographicSize)
		{
			Object.Destroy(base.gameObject);
		}
		// Local height plus the chunks already shifted away gives the coin's absolute height.
		if (JumperController.instance.jumperLevel < World.toyCount && base.transform.position.y + JumperController.instance.chunkIndex * JumperController.instance.repositionDistance > JumperController.instance.checkpointDistance)
		{
			Object.Destroy(base.gameObject);
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (!taken && collision.gameObject.CompareTag("Animal"))
		{
			JumperController.instance.coinsCollected++;
			JumperController.instance.AddCoin();
			SoundController.instance.PlaySound(Sounds.CoinPickUp);
			Object.Instantiate(JumperController.instance.prefabFXCoins, base.transform.position, Quaternion.identity);
			taken = true;
			Object.Destroy(base.gameObject);
		}
	}
}
