/*
 * Checkpoint gift that follows world shifts while enabled and is removed once below the camera. On
 * first Animal contact it stores a gift, advances the minigame level, ends the run through
 * GameOver and freezes the animal.
 */
using UnityEngine;

public class JumperGiftBox : MonoBehaviour
{
	private bool taken;

	private void OnEnable()
	{
		JumperController.instance.transformsToReposition.Add(base.transform);
	}

	private void OnDisable()
	{
		JumperController.instance.transformsToReposition.Remove(base.transform);
	}

	private void Update()
	{
		if (base.transform.position.y + 0.5f < JumperController.instance.gameCamera.transform.position.y - JumperController.instance.gameCamera.orthographicSize)
		{
			Object.Destroy(base.gameObject);
		}
	}

	private void AddGift()
	{
		GiftList giftList = PlayerDataManager.Instance.GetFromJson<GiftList>("GiftList");
		// Each gift takes the current ToyGiftIndex, starting at 0, and the stored counter is then
		// incremented.
		GiftData gift = new GiftData(0f, 0f, 1, 0, (byte)PlayerPrefs.GetInt("ToyGiftIndex", 0));
		giftList.list.Add(gift);
		PlayerDataManager.Instance.SetAsJson("GiftList", giftList);
		PlayerPrefs.SetInt("ToyGiftIndex", PlayerPrefs.GetInt("ToyGiftIndex", 0) + 1);
		PlayerDataManager.Instance.BumpMinigameLevel();
		JumperController.instance.giftCollected = true;
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (!taken && collision.gameObject.CompareTag("Animal"))
		{
			AddGift();
			JumperController.instance.rectGiftBox.gameObject.SetActive(value: false);
			SoundController.instance.PlaySound(Sounds.BoxOpen);
			Object.Instantiate(JumperController.instance.prefabFXGiftBox, base.transform.position, Quaternion.identity);
			JumperController.instance.GameOver();
			// Once kinematic with zero velocity, the animal no longer moves under gravity or
			// AnimalJumper's forces.
			JumperController.instance.animal.rb.isKinematic = true;
			JumperController.instance.animal.rb.velocity = Vector3.zero;
			taken = true;
			Object.Destroy(base.gameObject);
		}
	}
}
