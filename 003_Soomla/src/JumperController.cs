/*
 * Runs the endless jumper scene as a shared singleton. It spawns platform presets in a ring
 * buffer, follows the animal with a camera whose target only rises, and shifts the whole world
 * down by repositionDistance whenever the camera climbs that high, which keeps coordinates small.
 * Absolute height is local y plus chunkIndex times repositionDistance, and coins, platforms, sky,
 * progress bar and score all rebuild it this way. Other scripts reach it through instance, which
 * is set in Awake. Update drives the fade-in, starts play on the first tap, and fades out before
 * reloading the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class JumperController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and read by the other jumper scripts.
	/// </summary>
	public static JumperController instance;

	public float jumperForce = 20f;

	public float jumperLimitVel = 1f;

	private float jumperVel;

	public float jumperCamOffset = 4f;

	public float jumperGravity = 5f;

	public float jumperImpulse = 20f;

	public float metric = 10f;

	public float platformDistance = 10f;

	public float jumperSmoothTime = 0.25f;

	public float firstOffset = 1f;

	public int presetCount = 10;

	/// <summary>
	/// Highest camera target reached within the current chunk; it drops by repositionDistance on
	/// each world shift.
	/// </summary>
	public float jumperY;

	/// <summary>
	/// Total distance removed by world shifts, added to jumperY for the final score.
	/// </summary>
	public double realJumperY;

	public GameObject prefabGameOverPopup;

	public GameObject uiProgress;

	public RectTransform rectProgress;

	public RectTransform rectAnimal;

	public RectTransform rectGiftBox;

	public AnimalJumper animal;

	public Camera gameCamera;

	public GameObject prefabGiftBox;

	public GameObject prefabFXCoins;

	public GameObject prefabFXGiftBox;

	public GameObject[] prefabPlatformPresets;

	public GameObject prefabFlyingBall;

	public GameObject prefabCheckpoint;

	public Transform[] checkpoints;

	public float skyGradientMultiplier = 0.0001f;

	public float skyHeightMultiplier = 2f;

	private Vector3 vel;

	public Transform canvasTransform;

	public GameObject prefabPopupComplete;

	/// <summary>
	/// Alpha of the black overlay: it starts at 1, falls in Update for the fade-in and rises in
	/// FadeOut.
	/// </summary>
	private float fade = 1f;

	public float smoothTime;

	public GameObject[] platformPresets;

	public int[] presetStartChunks;

	public int[] presetEndChunks;

	public Slider sliderProgress;

	public Slider sliderCoins;

	private float orthoSizeVel;

	/// <summary>
	/// Slot of platformPresets to replace next; it wraps modulo presetCount, so it points at the
	/// oldest preset.
	/// </summary>
	private int presetIndex;

	public Transform transformSky;

	public Material matSky;

	public Gradient skyGradient;

	public GameObject textStartGame;

	public Image imgFade;

	public Text textScore;

	public bool goBack;

	public bool retry;

	public GameObject backButton;

	public CoinsBar coinsBar;

	public float repositionDistance;

	public EventSystem uiEventSystem;

	public GraphicRaycaster uiRaycaster;

	public GameObject btnLeft;

	public GameObject btnRight;

	public bool started;

	/// <summary>
	/// Number of world shifts so far.
	/// </summary>
	public int chunkIndex;

	public bool checkpointReached;

	public int jumperLevel;

	public float[] levelDistances;

	public int[] levelRewards;

	public int coinsCollected;

	/// <summary>
	/// Gift box height in local units, set in Start from levelDistances divided by metric.
	/// </summary>
	public float checkpointDistance = 250f;

	/// <summary>
	/// Objects register here while enabled and are moved along with each world shift.
	/// </summary>
	public List<Transform> transformsToReposition;

	public bool giftCollected;

	private void Awake()
	{
		instance = this;
		platformPresets = new GameObject[presetCount];
		imgFade.color = new Color(0f, 0f, 0f, fade);
	}

	public void AddCoin()
	{
		coinsBar.AddCoins(1, animal.transform.position);
	}

	public void Back()
	{
		goBack = true;
	}

	/// <summary>
	/// Returns true once the overlay is fully opaque; starting from alpha 0 this takes about one
	/// second.
	/// </summary>
	private bool FadeOut()
	{
		if (GlobalMessage.IsActive())
		{
			GlobalMessage.Hide();
		}
		fade += Time.deltaTime;
		imgFade.color = new Color(0f, 0f, 0f, fade);
		if (fade >= 1f)
		{
			return true;
		}
		return false;
	}

	private void Start()
	{
		// Each preset's chunk range is cached so CreatePlatformPreset can filter candidates
		// without calling GetComponent.
		int presetPrefabCount = prefabPlatformPresets.Length;
		presetStartChunks = new int[presetPrefabCount];
		presetEndChunks = new int[presetPrefabCount];
		for (int i = 0; i < presetPrefabCount; i++)
		{
			JumperPreset preset = prefabPlatformPresets[i].GetComponent<JumperPreset>();
			presetStartChunks[i] = preset.startChunk;
			presetEndChunks[i] = preset.endChunk;
		}
		// Fills every slot: with firstOffset 1, platformDistance 10 and presetCount 10, presets
		// sit at 1, 11, 21 … 91.
		for (int j = 0; j < presetCount; j++)
		{
			CreatePlatformPreset(firstOffset + platformDistance * j);
		}
		// Two distance markers sit on the left screen edge at 50 and 100 units; with the default
		// metric of 10 their labels match height times metric. Update leapfrogs them upward.
		checkpoints = new Transform[2];
		checkpoints[0] = Object.Instantiate(prefabCheckpoint, new Vector3((0f - gameCamera.orthographicSize) * gameCamera.aspect, 50f, 5f), Quaternion.identity).transform;
		checkpoints[1] = Object.Instantiate(prefabCheckpoint, new Vector3((0f - gameCamera.orthographicSize) * gameCamera.aspect, 100f, 5f), Quaternion.identity).transform;
		checkpoints[0].GetChild(0).GetComponent<TextMesh>().text = "500m";
		checkpoints[1].GetChild(0).GetComponent<TextMesh>().text = "1000m";
		coinsBar.value = PlayerPrefs.GetInt("Coins", 0);
		coinsBar.text.text = coinsBar.value.ToString();
		jumperLevel = PlayerDataManager.Instance.MinigameLevel;
		if (jumperLevel < World.toyCount)
		{
			// A level distance of 2500 with metric 10 puts the checkpoint at 250 units; the gift
			// icon sits at that fraction of the progress bar, measured against the last level
			// distance.
			checkpointDistance = levelDistances[jumperLevel] / metric;
			rectGiftBox.anchoredPosition = new Vector2(0f, checkpointDistance / (levelDistances[levelDistances.Length - 1] / metric) * rectProgress.sizeDelta.y);
		}
		else
		{
			// Once jumperLevel reaches World.toyCount, the progress bar and gift icon are hidden
			// and checkpointDistance keeps its serialized value.
			uiProgress.SetActive(value: false);
			rectGiftBox.gameObject.SetActive(value: false);
		}
	}

	private void CreatePlatformPreset(float pos)
	{
		int prefabCount = prefabPlatformPresets.Length;
		int prefabIndex = Random.Range(0, prefabCount);
		// Rerolls until chunkIndex lies in the preset's range, where a negative endChunk means no
		// upper bound; at least one preset must allow the current chunkIndex or the loop keeps
		// rerolling.
		while (chunkIndex < presetStartChunks[prefabIndex] || (presetEndChunks[prefabIndex] >= 0 && chunkIndex > presetEndChunks[prefabIndex]))
		{
			prefabIndex = Random.Range(0, prefabCount);
		}
		GameObject platformPreset = Object.Instantiate(prefabPlatformPresets[prefabIndex], Vector3.up * pos, Quaternion.identity);
		// The first child of every spawned preset is removed.
		Object.Destroy(platformPreset.transform.GetChild(0).gameObject);
		// Fills the oldest slot; Update destroys the previous occupant before calling this.
		platformPresets[presetIndex++] = platformPreset;
		presetIndex %= presetCount;
	}

	private void LateUpdate()
	{
		float height = 2f * gameCamera.orthographicSize;
		float width = height * gameCamera.aspect;
		transformSky.localScale = new Vector3(width, height, 1f);
		// The two sky colours sample the gradient at the camera's absolute height, offset either
		// way by half the view height times skyHeightMultiplier and scaled by
		// skyGradientMultiplier.
		matSky.SetColor("_TopColor", skyGradient.Evaluate(((gameCamera.transform.position.y + chunkIndex * repositionDistance - height / 2f * skyHeightMultiplier) * skyGradientMultiplier)));
		matSky.SetColor("_BottomColor", skyGradient.Evaluate(((gameCamera.transform.position.y + chunkIndex * repositionDistance + height / 2f * skyHeightMultiplier) * skyGradientMultiplier)));
	}

	private void FixedUpdate()
	{
		// When the camera reaches repositionDistance, every tracked object moves down by that
		// amount. jumperY gives up the amount and chunkIndex gains one chunk, so the displayed
		// score stays the same.
		if (gameCamera.transform.position.y >= repositionDistance)
		{
			jumperY -= repositionDistance;
			realJumperY += repositionDistance;
			gameCamera.transform.position += Vector3.down * repositionDistance;
			animal.transform.position += Vector3.down * repositionDistance;
			// The body was detached from the animal in AnimalJumper.Start, so it has to be moved
			// on its own.
			animal.bodyTransform.position += Vector3.down * repositionDistance;
			for (int i = 0; i < presetCount; i++)
			{
				platformPresets[i].transform.position += Vector3.down * repositionDistance;
			}
			int count = transformsToReposition.Count;
			for (int j = 0; j < count; j++)
			{
				transformsToReposition[j].position += Vector3.down * repositionDistance;
			}
			checkpoints[0].position += Vector3.down * repositionDistance;
			checkpoints[1].position += Vector3.down * repositionDistance;
			chunkIndex++;
		}
	}

	public void GameOver()
	{
		// Also called when the gift box is collected, so this one popup ends the run either way.
		Object.Instantiate(prefabGameOverPopup, canvasTransform);
		Object.Destroy(backButton);
	}

	private void Update()
	{
		// The animal icon's position is absolute height divided by the last level distance, capped
		// at the bar's height.
		rectAnimal.anchoredPosition = new Vector2(0f, Mathf.Min(rectProgress.sizeDelta.y, (animal.transform.position.y + chunkIndex * repositionDistance) / (levelDistances[levelDistances.Length - 1] / metric) * rectProgress.sizeDelta.y));
		// Fires once, when the animal comes within one repositionDistance of the checkpoint; the
		// gift box spawns at local height repositionDistance with a random x in −10..10.
		if (!checkpointReached && checkpointDistance > 0f && animal.transform.position.y + (chunkIndex + 1) * repositionDistance >= checkpointDistance)
		{
			checkpointReached = true;
			Object.Instantiate(prefabGiftBox, new Vector2(Random.Range(-10f, 10f), repositionDistance), Quaternion.identity);
		}
		for (int i = 0; i < 2; i++)
		{
			// A marker that has scrolled below zero jumps up two chunks and is relabelled: with
			// repositionDistance 50 and metric 10 at chunkIndex 2 it reads 1500m.
			if (checkpoints[i].position.y < 0f)
			{
				checkpoints[i].position += Vector3.up * repositionDistance * 2f;
				checkpoints[i].GetChild(0).GetComponent<TextMesh>().text = Mathf.RoundToInt((chunkIndex + 1) * repositionDistance * metric) + "m";
			}
		}
		// While leaving, only the fade-out runs each frame and the rest of Update is skipped.
		if (goBack || retry)
		{
			if (FadeOut())
			{
				SceneManager.LoadScene(retry ? (int)Scenes.Game : (int)Scenes.Game);
			}
			return;
		}
		// started is set before Jump because Jump ignores calls until it is true; enabling physics
		// lets the opening jump move the animal.
		if (!started && Input.GetMouseButtonDown(0))
		{
			started = true;
			animal.rb.isKinematic = false;
			animal.Jump(jumperImpulse);
			textStartGame.SetActive(value: false);
		}
		textScore.text = (jumperY + chunkIndex * repositionDistance).ToString("0");
		if (fade > 0f)
		{
			fade -= Time.deltaTime * 2f;
		}
		imgFade.color = new Color(0f, 0f, 0f, fade);
		// Recycles the oldest preset once the camera is (presetCount − 5) spacings above it,
		// placing the new one presetCount spacings higher (10 × 10 = 100 units). The destroyed
		// object's position can still be read because Destroy takes effect only after the frame.
		if (platformPresets[presetIndex].transform.position.y + (presetCount - 5) * platformDistance <= gameCamera.transform.position.y)
		{
			Object.Destroy(platformPresets[presetIndex]);
			CreatePlatformPreset(platformPresets[presetIndex].transform.position.y + platformDistance * presetCount);
		}
		// jumperY keeps the maximum of animal height plus jumperCamOffset, so the camera target
		// moves down only on world shifts. The camera eases toward it at x 0, z −6.
		float cameraY = animal.transform.position.y + jumperCamOffset;
		if (cameraY > jumperY)
		{
			jumperY = cameraY;
		}
		Vector3 position = animal.transform.position;
		position.x = 0f;
		position.z = -6f;
		position.y = jumperY;
		gameCamera.transform.position = Vector3.SmoothDamp(gameCamera.transform.position, position, ref vel, smoothTime);
	}
}
