/*
 * End-of-run popup that grows in from zero scale and spins a light. It shows coins, score and best
 * score, and shows the gift only if one was collected. Start saves a new best when the score beats
 * the stored one. Back and Retry set flags that JumperController's Update turns into a fade-out
 * and scene load, then remove the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class JumperGameOver : MonoBehaviour
{
	private float scale;

	private float velocity;

	public float smoothTime = 0.2f;

	public Text textCoins;

	public Text textScore;

	public Text textBestScore;

	public Transform purpleLight;

	public float purpleLightSpeed;

	public GameObject giftGO;

	private void Awake()
	{
		base.transform.localScale = Vector3.one * scale;
	}

	private void Start()
	{
		textCoins.text = JumperController.instance.coinsCollected.ToString();
		// The score adds the height within the current chunk to everything shifted away; it is
		// truncated to int when saved.
		double score = JumperController.instance.jumperY + JumperController.instance.realJumperY;
		textScore.text = score.ToString("0");
		textBestScore.text = "Best: " + PlayerPrefs.GetInt("JumperHighscore", 0);
		giftGO.SetActive(JumperController.instance.giftCollected);
		purpleLight.gameObject.SetActive(JumperController.instance.giftCollected);
		if (score > PlayerPrefs.GetInt("JumperHighscore", 0))
		{
			PlayerPrefs.SetInt("JumperHighscore", (int)score);
		}
	}

	private void Update()
	{
		purpleLight.eulerAngles = new Vector3(0f, 0f, purpleLight.eulerAngles.z + Time.deltaTime * purpleLightSpeed);
		scale = Mathf.SmoothDamp(scale, 1f, ref velocity, smoothTime);
		base.transform.localScale = Vector3.one * scale;
	}

	public void Back()
	{
		JumperController.instance.goBack = true;
		Object.Destroy(base.gameObject);
	}

	public void Retry()
	{
		JumperController.instance.retry = true;
		Object.Destroy(base.gameObject);
	}
}
