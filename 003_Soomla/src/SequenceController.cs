/*
 * Runs a memory minigame in which animals jump in a random order and the player must tap them back
 * in that order. Update drives a state machine: PlayingSequence launches each animal once the
 * previous one has landed, WaitingForInput collects taps and checks them against the sequence, and
 * NewAnimal slides the animals aside and drops another one in before the next round. PlaySequence
 * resets a round and calls GenerateSequence, which reads levels[levelIndex], so levelIndex must
 * already be advanced when it runs. All states share the hand-rolled vertical physics in animalY
 * and velocity. Level progress and coins are read from PlayerPrefs, and gifts go through
 * PlayerDataManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SequenceController : MonoBehaviour {
	/// <summary>
	/// Set in Awake and read by SequenceGameOver to reach this round's score, coins and flags.
	/// </summary>
	public static SequenceController instance;

	public Camera gameCamera;
	public Transform transformSky;
	public SequenceLevel[] levels;

	public int levelIndex;
	public int[] sequence;
	public int[] lastSequence;

	public float jumpVelocity = 5.0f;
	/// <summary>
	/// -0.5 * 9.81 * 4 = -19.62 units/s². With jumpVelocity 5, an animal rises about 5² / (2 *
	/// 19.62) ≈ 0.64 units and lands after about 2 * 5 / 19.62 ≈ 0.51 s.
	/// </summary>
	private float gravity = -0.5f * 9.81f * 4.0f;
	/// <summary>
	/// Indexed by animal slot 0..3, parallel to animals and animalsSpine. Height 0 is the ground.
	/// </summary>
	private float[] animalY = new float[4];
	private float[] velocity = new float[4];

	public Image imgProgress;
	public SequenceState state;
	
	public CoinsBar coinsBar;

	public Transform[] animals;
	public Spine.Unity.SkeletonAnimation[] animalsSpine;
	private int sequenceIndex;

	private int[] inputSequence;
	private int inputs;

	private float animalReorderTime;
	/// <summary>
	/// The added animal starts 8.5 units up and falls into place during the NewAnimal state.
	/// </summary>
	private float newAnimalY = 4.5f + 4.0f;
	private float newAnimalVelocity;

	public GameObject prefabCoin;
	public GameObject canvas;
	public GameObject newButton;

	private bool started;
	public GameObject tapToStart;

	public RectTransform rectProgress;
	public RectTransform rectAnimal;
	public RectTransform rectGiftBox;

	public GameObject prefabGameOverPopup;
	public GameObject backButton;

	public bool goBack;
	public bool retry;
	
	public int coinsCollected;
	public int score;
	public Text textScore;
	public Image imgFade;

	/// <summary>
	/// Reset to -1 by PlaySequence, so the first tap of a round is always accepted.
	/// </summary>
	private int lastInput = -1;
	public int pressedIndex = -1;
	/// <summary>
	/// Starts fully opaque, so the scene fades in from black.
	/// </summary>
	private float fade = 1.0f;

	public string[] animalAnimations;
	private float[] randomAnimTimers = new float[4];

	public int[] giftLevels;
	public int giftLevel;

	public void StartGame() {
		started = true;
		tapToStart.SetActive(false);
		PlaySequence();
		textScore.text = score.ToString();
	}

	public void AddCoin() {
		// After a full round, sequenceIndex points at the last animal, so coins fly out from that
		// animal.
		coinsBar.AddCoins(levels[levelIndex].coins, animals[sequence[sequenceIndex]].transform.position);
	}

	private void Awake() {
		instance = this;
		imgFade.color = new Color(0.0f, 0.0f, 0.0f, fade);
	}

	public void Back() { goBack = true; }

	public void GameOver() {
		Instantiate(prefabGameOverPopup, canvas.transform);
		Destroy(backButton);
		state = SequenceState.GameOver;
	}

	/// <summary>
	/// Alpha rises by deltaTime per frame, so going from 0 to 1 takes about one second. Returns
	/// true once the overlay is opaque.
	/// </summary>
	private bool FadeOut() {
		fade += Time.deltaTime;
		imgFade.color = new Color(0.0f, 0.0f, 0.0f, fade);

		if (fade >= 1.0f)
			return true;

		return false;
	}

	public bool giftCollected = false;

	private void Start() {
		// A saved level of 17 or more starts at level index 5, and 9 to 16 starts at index 2.
		// Otherwise the inspector value stays. The score then starts equal to that index.
		if (PlayerPrefs.GetInt("SequenceLevel", 0) >= 17) {
			levelIndex = 5;
		} else if (PlayerPrefs.GetInt("SequenceLevel", 0) >= 9) {
			levelIndex = 2;
		}

		score = levelIndex;

		for (int i = 0; i < 4; i++) {
			randomAnimTimers[i] = Random.Range(5.0f, 10.0f);
		}
		
		// giftLevel picks the threshold in giftLevels. Once it reaches the last entry, the
		// progress bar is hidden and no gift can be earned.
		giftLevel = PlayerDataManager.Instance.MinigameLevel;

		if (giftLevel >= giftLevels.Length - 1) {
			rectProgress.gameObject.SetActive(false);
		}

		coinsBar.value = PlayerPrefs.GetInt("Coins", 0);
		coinsBar.text.text = coinsBar.value.ToString();
	}

	/// <summary>
	/// Appends a gift record to the stored GiftList, then increments ToyGiftIndex so the next gift
	/// gets the next index.
	/// </summary>
	private void AddGift() {
		var giftList = PlayerDataManager.Instance.GetFromJson<GiftList>("GiftList");
		giftList.list.Add(new GiftData(0.0f, 0.0f, (byte)GiftboxType.ItemLevel, 0, (byte)PlayerPrefs.GetInt("ToyGiftIndex", 0)));
		PlayerDataManager.Instance.SetAsJson<GiftList>("GiftList", giftList);
		PlayerPrefs.SetInt("ToyGiftIndex", PlayerPrefs.GetInt("ToyGiftIndex", 0) + 1);
		PlayerDataManager.Instance.BumpMinigameLevel();

		giftCollected = true;
	}

	// Update is called once per frame
	void Update() {
		// Each animal counts down its own 5–10 s timer. Only an animal in Idle plays a random
		// animation once, with Idle queued to loop after it.
		for (int i = 0; i < 4; i++) {
			randomAnimTimers[i] -= Time.deltaTime;

			if (randomAnimTimers[i] <= 0.0f) {
				randomAnimTimers[i] = Random.Range(5.0f, 10.0f);

				if (animalsSpine[i].AnimationName == "Idle") {
					animalsSpine[i].AnimationState.SetAnimation(0, animalAnimations[Random.Range(0, animalAnimations.Length)], false);
					animalsSpine[i].AnimationState.AddAnimation(0, "Idle", true, 0.0f);
				}
			}
		}
		
		// While leaving, only the fade-out runs until the scene reloads. Otherwise the overlay
		// fades in at twice that speed, in about 0.5 s.
		if (goBack || retry) {
			if (FadeOut()) {
				SceneManager.LoadScene((int)Scenes.Game);
			}

			return;
		} else if (fade > 0.0f) {
			fade -= Time.deltaTime * 2.0f;
		}

		imgFade.color = new Color(0.0f, 0.0f, 0.0f, fade);

		// Before the first click anywhere, only the fade and the idle animations run.
		if (!started) {
			if (Input.GetMouseButtonDown(0)) {
				StartGame();
			}

			return;
		}

		// Velocity is integrated first, then height, and height is clamped at the ground. A
		// landing is the frame where the height drops from above 0 to 0, and it switches the
		// animal back to Idle.
		for (int i = 0; i < 4; i++) {
			float last = animalY[i];
			velocity[i] += gravity * Time.deltaTime;
			animalY[i] += velocity[i] * Time.deltaTime;

			if (animalY[i] <= 0.0f) {
				animalY[i] = 0.0f;
			}

			if (last > 0.0f && animalY[i] <= 0.0f) {
				animalsSpine[i].AnimationState.SetAnimation(0, "Idle", true);
			}

			Vector3 pos = animals[i].position;
			pos.y = animalY[i];
			animals[i].position = pos;
		}
		
		// The target fraction is levelIndex / giftLevels[giftLevel]; for example, 3 / 6 = 0.5. The
		// marker moves toward that share of the bar height at 100 units/s, capped at the top, and
		// the fill moves at 0.1 per second.
		if (giftLevel < giftLevels.Length - 1) {
			rectAnimal.anchoredPosition = new Vector2(0.0f, Mathf.MoveTowards(rectAnimal.anchoredPosition.y,
				Mathf.Min(rectProgress.sizeDelta.y, ((float)levelIndex / giftLevels[giftLevel]) * rectProgress.sizeDelta.y), Time.deltaTime * 100.0f));
			imgProgress.fillAmount = Mathf.MoveTowards(imgProgress.fillAmount, ((float)levelIndex / giftLevels[giftLevel]), Time.deltaTime * 0.1f);
		}

		if (state == SequenceState.PlayingSequence) {
			// The first jump waits one second after PlaySequence. The return keeps the landing
			// check below from running on the launch frame.
			if (playDelay > 0.0f) {
				playDelay -= Time.deltaTime;

				if (playDelay <= 0.0f) {
					int index = sequence[sequenceIndex];
					velocity[index] = jumpVelocity;
					animalsSpine[index].AnimationState.SetAnimation(0, "InTheAir", false);
				}

				return;
			}

			int curIndex = sequence[sequenceIndex];
			var curAnimal = animals[curIndex];

			// The next animal jumps only once the current one is on the ground. After the last
			// one, input starts with an empty buffer of the same length.
			if (animalY[curIndex] <= 0.0f) {
				if (sequenceIndex < sequence.Length - 1) {
					sequenceIndex++;
					int newIndex = sequence[sequenceIndex];
					velocity[newIndex] = jumpVelocity;
					animalsSpine[newIndex].AnimationState.SetAnimation(0, "InTheAir", false);
				} else {
					state = SequenceState.WaitingForInput;
					inputSequence = new int[sequence.Length];
					inputs = 0;
				}
			}
		} else if (state == SequenceState.WaitingForInput) {
			if (inputs == inputSequence.Length) {
				bool success = true;
				int length = inputSequence.Length;

				for (int i = 0; i < length; i++) {
					if (inputSequence[i] != sequence[i]) {
						success = false;
						break;
					}
				}

				// On success, coins and score go up. levelIndex advances unless it is already the
				// last level, in which case that level repeats. Reaching the gift threshold grants
				// the gift and ends the game. If the new level has more animals, AddAnimal runs
				// first and the next round starts from the NewAnimal state.
				if (success) {
					AddCoin();
					score++;
					textScore.text = score.ToString();

					coinsCollected += levels[levelIndex].coins;

					if (levelIndex < levels.Length - 1) {
						levelIndex++;

						PlayerPrefs.SetInt("SequenceLevel", levelIndex);

						if (giftLevel < giftLevels.Length - 1)
							if (levelIndex >= giftLevels[giftLevel]) {
								giftCollected = true;
								AddGift();
								GameOver();
								return;
							}

						if (levels[levelIndex - 1].animalCount < levels[levelIndex].animalCount) {
							AddAnimal();
							return;
						}
					}
				} else {
					GameOver();
					return;
				}

				PlaySequence();
			}

			// The screen point is converted to world space to find a SequenceButton collider. A
			// second tap on the same slot in a row is ignored; GenerateSequence never repeats a
			// slot back to back either. The extra height step lifts the animal off the ground in
			// the tap frame.
			if (inputs < sequence.Length && Input.GetMouseButtonDown(0)) {
				var col = Physics2D.OverlapPoint(gameCamera.ScreenToWorldPoint(Input.mousePosition));

				if (col != null) {
					var btn = col.GetComponent<SequenceButton>();

					if (btn != null) {
						if (lastInput != btn.index) {
							lastInput = btn.index;
							pressedIndex = btn.index;
							velocity[lastInput] = jumpVelocity;
							animalY[lastInput] += velocity[lastInput] * Time.deltaTime;
							animalsSpine[lastInput].AnimationState.SetAnimation(0, "InTheAir", false);

							inputSequence[inputs] = btn.index;
							inputs++;
						}
					}
				}
			}
		} else if (state == SequenceState.NewAnimal) {
			// Over one second, slot 1 slides from x 0 to -4/3 and slot 2 slides from x 4 to 4/3.
			// Slot 2 travels twice as far, which is why its walk runs at double speed. Meanwhile
			// slot 3 falls from rest at 8.5, taking about √(2 * 8.5 / 19.62) ≈ 0.93 s.
			if (animalReorderTime < 1.0f) {
				animalReorderTime += Time.deltaTime;

				if (animalReorderTime >= 1.0f) {
					animalReorderTime = 1.0f;
					animalsSpine[1].AnimationState.SetAnimation(0, "Idle", true);
					animalsSpine[2].AnimationState.SetAnimation(0, "Idle", true);
					animalsSpine[2].AnimationState.TimeScale = 1.0f;
				}

				animals[1].position = Vector3.Lerp(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(-1.0f * 4.0f / 3.0f, 0.0f, 0.0f), animalReorderTime);
				animals[2].position = Vector3.Lerp(new Vector3(4.0f, 0.0f, 0.0f), new Vector3(1.0f * 4.0f / 3.0f, 0.0f, 0.0f), animalReorderTime);
			}

			newAnimalVelocity += gravity * Time.deltaTime;
			newAnimalY += newAnimalVelocity * Time.deltaTime;
			Vector3 pos = animals[3].position;
			pos.y = newAnimalY;
			animals[3].position = pos;

			if (newAnimalY <= 0.0f) {
				newAnimalY = 0.0f;
				animalsSpine[3].AnimationState.SetAnimation(0, "Idle", true);
			}

			// PlaySequence switches the state, so this fires only once.
			if (newAnimalY <= 0.0f && animalReorderTime >= 1.0f) {
				PlaySequence();
			}
		}
	}

	private float playDelay;

	private void PlaySequence() {
		sequenceIndex = 0;
		lastInput = -1;
		GenerateSequence();
		state = SequenceState.PlayingSequence;
		playDelay = 1.0f;
	}

	/// <summary>
	/// Activates the animal at index animalCount - 1 of the new level. The slide and drop in Update
	/// always move slots 1, 2 and 3.
	/// </summary>
	private void AddAnimal() {
		state = SequenceState.NewAnimal;
		animals[levels[levelIndex].animalCount - 1].gameObject.SetActive(true);
		newButton.SetActive(true);
		animalsSpine[1].AnimationState.SetAnimation(0, "WalkLeft", true);
		animalsSpine[2].AnimationState.SetAnimation(0, "WalkLeft", true);
		animalsSpine[2].AnimationState.TimeScale = 2.0f;
	}

	/// <summary>
	/// Builds jumpCount slots in [0, animalCount). Each entry is rerolled until it differs from the
	/// previous entry and from the same position in the last round. For example, with 3 animals and
	/// a previous round of [0, 2], the first entry can only be 1 or 2. The second must then differ
	/// from the first and from 2.
	/// </summary>
	private void GenerateSequence() {
		pressedIndex = -1;

		var lvl = levels[levelIndex];

		lastSequence = sequence;
		sequence = new int[lvl.jumpCount];

		for (int i = 0; i < lvl.jumpCount; i++) {
			sequence[i] = Random.Range(0, lvl.animalCount);

			// Positions beyond the previous round's length only need to differ from their
			// neighbour.
			if (i <= lastSequence.Length - 1) {
				if (i > 0) {
					while (lastSequence[i] == sequence[i] || sequence[i - 1] == sequence[i]) {
						sequence[i] = Random.Range(0, lvl.animalCount);
					}
				} else {
					while (lastSequence[i] == sequence[i]) {
						sequence[i] = Random.Range(0, lvl.animalCount);
					}
				}
			} else if (i > 0) {
				while (sequence[i - 1] == sequence[i]) {
					sequence[i] = Random.Range(0, lvl.animalCount);
				}
			}
		}

	}

	/// <summary>
	/// Scales the sky to the orthographic view. A size of 5 with aspect 0.5625 gives a height of 10
	/// and a width of 5.625.
	/// </summary>
	private void LateUpdate() {
		float height = 2.0f * gameCamera.orthographicSize;
		float width = height * gameCamera.aspect;

		transformSky.localScale = new Vector3(width, height, 1.0f);
	}
}
