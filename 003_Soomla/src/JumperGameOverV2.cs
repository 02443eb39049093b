/*
 * Game-over popup that shows the run's coins, score and best score, saves a new best, and grows in
 * from zero scale. Its Back and Retry buttons set a flag on the controller and then destroy the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class JumperGameOverV2 : MonoBehaviour 
{
	private float scale;
	public float smoothTime = 0.2f;
	private float velocity;

	public Text textCoins;
	public Text textScore;
	public Text textBestScore;
	public Transform purpleLight;
	public float purpleLightSpeed;
	public GameObject giftGO;

	void Awake()
	{
		// The scale field starts at its default of 0, so the popup begins invisible and Update
		// grows it toward 1.
		transform.localScale = Vector3.one * scale;
	}

	// Use this for initialization
	void Start () 
	{
		textCoins.text = JumperControllerV2.instance.coinsCollected.ToString ();
		int score = JumperControllerV2.instance.gridTotalIndex - 7;
		textScore.text = score.ToString ();
		// The best label is filled before the new score is saved, so it shows the previous best
		// even when this run beats it.
		textBestScore.text = "Best: " + PlayerPrefs.GetInt ("JumperHighscoreV2", 0);
		giftGO.SetActive (JumperControllerV2.instance.giftCollected);
		purpleLight.gameObject.SetActive (JumperControllerV2.instance.giftCollected);

		if (score > PlayerPrefs.GetInt ("JumperHighscoreV2", 0)) 
		{
			PlayerPrefs.SetInt ("JumperHighscoreV2", score);
		}

	}
	
	// Update is called once per frame
	void Update () 
	{
		//rotate the purple light
		purpleLight.eulerAngles = new Vector3(0, 0, purpleLight.eulerAngles.z + Time.deltaTime * purpleLightSpeed);

		// SmoothDamp eases the scale toward 1, arriving in about smoothTime seconds.
		scale = Mathf.SmoothDamp (scale, 1, ref velocity, smoothTime);
		transform.localScale = Vector3.one * scale;
	}

	public void Back()
	{
		JumperControllerV2.instance.goBack = true;
		Destroy (gameObject);
	}

	public void Retry()
	{
		JumperControllerV2.instance.retry = true;
		Destroy (gameObject);
	}

}
