/*
 * Shows the game-over popup, which grows in from zero scale. It displays the round's coins, score
 * and best score from SequenceController.instance and stores a new best in PlayerPrefs. Back and
 * Retry only set the controller's goBack or retry flag and destroy the popup. The controller's
 * Update then fades out and reloads the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class SequenceGameOver : MonoBehaviour {
	private float scale;
	private float velocity;
	public float smoothTime = 0.2f;

	public Text textCoins;
	public Text textScore;
	public Text textBestScore;
	public Transform purpleLight;
	public float purpleLightSpeed;

	public GameObject giftGO;

	private void Awake() {
		// scale starts at 0, so the popup first appears at zero size.
		transform.localScale = Vector3.one * scale;
	}

	private void Start() {
		textCoins.text = SequenceController.instance.coinsCollected.ToString();

		int score = SequenceController.instance.score;

		textScore.text = score.ToString("0");
		// This text is filled before the save below, so it shows the previous best even when this
		// score beats it.
		textBestScore.text = "Best: " + PlayerPrefs.GetInt("SequenceHighscore", 0);
		giftGO.SetActive(SequenceController.instance.giftCollected);
		purpleLight.gameObject.SetActive(SequenceController.instance.giftCollected);

		if (score > PlayerPrefs.GetInt("SequenceHighscore", 0)) {
			PlayerPrefs.SetInt("SequenceHighscore", score);
		}
	}

	void Update() {
		purpleLight.eulerAngles = new Vector3(0.0f, 0.0f, purpleLight.eulerAngles.z + Time.deltaTime * purpleLightSpeed);

		// Eases scale toward 1, settling in roughly smoothTime seconds.
		scale = Mathf.SmoothDamp(scale, 1.0f, ref velocity, smoothTime);
		transform.localScale = Vector3.one * scale;
	}

	public void Back() {
		SequenceController.instance.goBack = true;
		Destroy(gameObject);
	}

	public void Retry() {
		SequenceController.instance.retry = true;
		Destroy(gameObject);
	}
}
