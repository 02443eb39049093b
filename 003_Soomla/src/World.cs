/*
 * Runs the main room scene as one MonoBehaviour reached through the static instance. It rebuilds
 * saved trash, gifts, animals, eggs and machines from PlayerPrefs and PlayerDataManager, keeps the
 * room's left and right bounds wide enough for everything placed in it, and routes dropped animals
 * to machines, toys, beds or the portal. Update drives a small state machine over the static
 * inGame and gameStarted flags plus goBack and playScene, fading the screen out before it enters
 * the room, returns to the menu or loads a mini-game scene. Static fields keep their values across
 * scene loads, so they carry state between the menu, the room and mini-games.
 */
using Spine;
using Spine.Unity;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class World : MonoBehaviour
{
	[SerializeField]
	private List<AnimalSpawnlData> animalsData;

	[SerializeField]
	private int maxTrash = 30;

	public List<Decoration> decorations = new List<Decoration>();

	/// <summary>
	/// Stays true until the end of Start, so setting the toggles there plays no click if their
	/// change events call ToggleMusic or ToggleSFX.
	/// </summary>
	private bool skipSound = true;

	/// <summary>
	/// Half-widths of the room measured from x 0. ExtendRoom recomputes both from the placed
	/// objects, and walls, camera clamping and random destinations all read them.
	/// </summary>
	public float roomWidthLeft = 20;

	public float roomWidthRight = 20;

	public List<GameObject> toys = new List<GameObject>();

	/// <summary>
	/// Alpha of the full-screen fade image. Starting at 1 makes the scene open fully black and fade
	/// in through Update.
	/// </summary>
	private float fade = 1f;

	/// <summary>
	/// Saved as JSON under "TrashList"; each entry's go links back to its spawned object.
	/// </summary>
	public TrashList listTrash = new TrashList();

	/// <summary>
	/// Saved as JSON under "GiftList"; GetGiftsMinMax reads each entry's go to size the room.
	/// </summary>
	public GiftList listGifts = new GiftList();

	public List<GameObject> beds = new List<GameObject>();

	public List<AnimalBehaviour> animals = new List<AnimalBehaviour>();

	public List<AnimalBabyBehaviour> newborns = new List<AnimalBabyBehaviour>();

	public List<AnimalBabyBehaviour> newbornsHatched = new List<AnimalBabyBehaviour>();

	public List<AnimalBabyBehaviour> babyAnimals = new List<AnimalBabyBehaviour>();

	/// <summary>
	/// Inspector value copied into the static timeBetweenAnimalInteraction in Start.
	/// </summary>
	public float _timeBetweenAnimalInteraction = 1f;

	/// <summary>
	/// Set by StartGame while the "tutorialMode" preference is still 0, and cleared the first time
	/// a mini-game scene loads.
	/// </summary>
	public static bool tutorialMode = false;

	public static int toyCount = 19;

	/// <summary>
	/// Index into paintings of a painting to reveal on the next GameStarted; -1 means none.
	/// </summary>
	public static int newPainting = -1;

	public static World instance;

	[SerializeField]
	private PopupsManager popupsManager;

	/// <summary>
	/// Shared throttle for animal interactions: Update counts it down and AnimalsCanInteract resets
	/// it to timeBetweenAnimalInteraction.
	/// </summary>
	private static float animalInteractionCountdown;

	private static float timeBetweenAnimalInteraction;

	public GameObject draggingObject;

	public AnimationCurve[] animationCurves;

	public GameObject emergencyDebugExit;

	public Transform transformPlayButton;

	public ToyBall ball;

	public Material matPostcard;

	public GameObject prefabFXStars;

	public Painting[] paintings;

	public GameObject prefabAnimalBaby;

	public GameObject prefabAnimal;

	public GameObject initAnimalSkeleton;

	public SkeletonDataAsset smallSkeletonData;

	public SkeletonDataAsset tallSkeletonData;

	public SkeletonDataAsset flyingSkeletonData;

	public GameObject prefabStarExplode;

	public GameObject uiGames;

	public MusicController musicController;

	public Transform uiShopButton;

	public Transform leftWall;

	public Transform rightWall;

	public GameObject prefabMatchingMachine;

	public AudioSource sourceSFX;

	public AudioMixer mixer;

	public Canvas canvas;

	public Foreground foreground;

	public Toggle toggleSFX;

	public Toggle toggleMusic;

	/// <summary>
	/// Enum value of an animal whose arrival is shown on load; SpawnSingleAnimal centres the camera
	/// on it, plays the hat effect and resets this to -1.
	/// </summary>
	public static int recipientAnimal = -1;

	/// <summary>
	/// inGame is true while the room is live. gameStarted asks Update for the fade into the room
	/// and is cleared once GameStarted runs from there.
	/// </summary>
	public static bool inGame = false;

	public static bool gameStarted;

	/// <summary>
	/// Build index of a mini-game scene to load after the fade; values of 0 or below mean no
	/// request.
	/// </summary>
	private int playScene = -1;

	/// <summary>
	/// Countdown that makes Update write "LastTime" about once a second while in the room.
	/// </summary>
	private float saveTimeTimer = 1f;

	public bool goBack;

	/// <summary>
	/// Next id given to a newly bought egg, persisted as "AnimalId".
	/// </summary>
	public int animalId = 0;

	public static bool firstRun = true;

	public GameObject uiMenu;

	public GameObject uiGame;

	public ShopItemData[] shopItems;

	public ShopItemData[] selectedShopItems;

	private bool matchingMachineUnlocked;

	public CanvasGroup matchingMachineShopGroup;

	public GameObject matchingMachineShopButton;

	public Image imgFade;

	public bool isDraggingObject;

	public static GameObject uiContainer;

	public LayerMask groundMask;

	public ItemBehaviour uiFoodBox;

	public ItemBehaviour uiMilkBottle;

	public float[] timersEggHatch;

	public int[] coinsAfterSleep;

	public static float sceneDepth;

	public static float sceneLength;

	public static float sideWallAngleTan;

	public static float sideWallAngleRads;

	public static CoinsBar coinsBar;

	public Transform gameParent;

	public GameObject prefabGiftCoins;

	/// <summary>
	/// X slots for eggs, searched in order by GetEggXPos.
	/// </summary>
	public float[] eggPositions;

	public Camera gameCamera;

	public CameraMovement camMovement;

	public Machine machine;

	public DemaskingMachine demaskingMachine;

	public CoinsBar _coinsBar;

	public GameObject _uiContainer;

	public CanvasGroup uiNoDecorateGroup;

	public CanvasGroup uiCoinsBar;

	public GameObject[] prefabsTrash;

	public GameObject prefabCoin;

	public PopupMatchingScheme machineSchemePopup;

	public GameObject uiNoDecorate;

	public GameObject uiDecorate;

	public bool popupActive;

	/// <summary>
	/// Seconds away from the app before TryCreateCoinRewardGift drops a coin gift.
	/// </summary>
	private const int COIN_REWARD_AFTER_TIME = 3600;

	[SerializeField]
	private ShopController shopController;

	public GamesManager gamesManager;

	public Trophies trophies;

	public PopupController privacyPolicy;

	public bool unlockAll;

	[SerializeField]
	private PortalController portalController;

	public GameObject restorePurchase;

	public GameObject iapShopParticles;

	public InputField debugPass;

	public GameObject debugObj;

	public GameObject poofFX;

	public GameObject toyInteractFX;

	/// <summary>
	/// One skeleton per animal type except enum value 0, built in InitializeAnimationSkeletons;
	/// index i belongs to type i + 1.
	/// </summary>
	public Skeleton[] skeletons;

	public int skeletonIndex;

	public GameObject ClothesRack;

	public GameObject moreGameButton;

	public GameObject healthNotice;

	public GameObject logo_Fluvsies, logo_Fenrefen;

	public PortalController PortalController => portalController;

    public void TrackPurchase()
    {

    }

	/// <summary>
	/// Each Play method hides the games popup and sets playScene; Update then fades out and loads
	/// that build index. The "_isPlayed" preference marks the game as tried.
	/// </summary>
	public void PlayPostcard()
	{
		popupsManager.GetPopup(Popups.Games).gameObject.SetActive(false);
		playScene = 5;
		PlayerPrefs.SetInt(GamesList.Postcard.ToString() + "_isPlayed", 1);
		SoundController.instance.PlaySound(Sounds.ButtonClick);
	}

	public void PlayJumperV2()
	{
		popupsManager.GetPopup(Popups.Games).gameObject.SetActive(false);
		// Clears any animal chosen earlier, so this entry loads the jumper without the animal that
		// OnAnimalRelease sets for the portal.
		PlayerDataManager.Instance.SelectedAnimalForJumper = AnimalTypes.None;
		playScene = 2;
		SoundController.instance.PlaySound(Sounds.ButtonClick);
		MusicController.instance.DisableMainTrack();
		PlayerPrefs.SetInt(GamesList.Jumper + "_isPlayed", 1);
	}

	/// <summary>
	/// True while fewer than maxTrash entries exist. Dropped coins share the trash list and count
	/// toward the cap.
	/// </summary>
	public bool CanAddTrash => listTrash.list.Count < maxTrash;

	public void PlayJumperPortal()
	{
		popupsManager.GetPopup(Popups.Games).gameObject.SetActive(false);
		playScene = 6;
		SoundController.instance.PlaySound(Sounds.ButtonClick);
		MusicController.instance.DisableMainTrack();
		PlayerPrefs.SetInt(GamesList.Jumper + "_isPlayed", 1);
	}

	public void PlayDrawing()
	{
		popupsManager.GetPopup(Popups.Games).gameObject.SetActive(false);
		playScene = 3;
		SoundController.instance.PlaySound(Sounds.ButtonClick);
		PlayerPrefs.SetInt(GamesList.Drawing + "_isPlayed", 1);
	}

	public void PlaySequence()
	{
	}

	public void PlayBasketball()
	{
		playScene = 4;
		PlayerPrefs.SetInt(GamesList.Basketball + "_isPlayed", 1);
		popupsManager.GetPopup(Popups.Games).gameObject.SetActive(false);
		SoundController.instance.PlaySound(Sounds.ButtonClick);
		MusicController.instance.DisableMainTrack();
	}

	/// <summary>
	/// Hiding the badges and cancelling drags keeps the room's draggable items from acting behind
	/// the popup.
	/// </summary>
	public void GamesOpen()
	{
		popupsManager.ShowPopup(Popups.Games);
		gamesManager.ActivateGameList();
		DeactivateNoDecorateGroup();
		SoundController.instance.PlaySound(Sounds.ButtonClick);
	}

	public void RefreshShop()
	{
		shopController.RefreshShop(animalsData);
	}

	/// <summary>
	/// Showing the badges again rechecks whether they apply, since purchases or plays may have
	/// changed that.
	/// </summary>
	public void GamesClose()
	{
		popupsManager.GetPopup(Popups.Games).gameObject.SetActive(false);
		ActivateNoDecorateGroup();
		popupActive = false;
	}

	public void ShowPopup(Popups _popupType)
	{
		PopupController popupController = popupsManager.ShowPopup(_popupType);
		// This popup needs the current machine before it can act; the cast assumes ShowPopup
		// returned that subtype.
		if (_popupType == Popups.AdToSkipMatching)
		{
			((PopupSkipMatchable)popupController).machine = machine;
		}
	}

	/// <summary>
	/// With an index, returns that slot directly without a bounds check, so the index must be
	/// inside eggPositions. Otherwise it returns the first slot with no newborn closer than 1 unit
	/// in x. With slots 0, 3 and 6 and newborns at 0.2 and 3.4, the first two are blocked and 6 is
	/// returned. If every slot is blocked it returns 0.
	/// </summary>
	public float GetEggXPos(int _index = -1)
	{
		if (_index != -1)
		{
			return eggPositions[_index];
		}
		int eggCount = eggPositions.Length;
		for (int i = 0; i < eggCount; i++)
		{
			bool isFree = true;
			int newbornCount = newborns.Count;
			for (int j = 0; j < newbornCount; j++)
			{
				if (Mathf.Abs(eggPositions[i] - newborns[j].transform.position.x) < 1f)
				{
					isFree = false;
					break;
				}
			}
			if (isFree)
			{
				return eggPositions[i];
			}
		}
		return 0f;
	}

	public void Youtube()
	{
		SoundController.instance.PlaySound(Sounds.ButtonClick);
	}

	public void MoreGames()
	{
		
	}

	public void PrivacyPolicy()
	{
		SoundController.instance.PlaySound(Sounds.ButtonClick);
		privacyPolicy.gameObject.SetActive(value: true);
	}

	/// <summary>
	/// While "tutorialMode" is still 0, this press turns tutorial mode on. Setting gameStarted
	/// makes Update fade out and call GameStarted. Music starts only when the "Music" preference,
	/// which defaults to on, is set.
	/// </summary>
	public void StartGame()
	{
		if (PlayerPrefs.GetInt("tutorialMode", 0) == 0)
		{
			tutorialMode = true;
		}
		gameStarted = true;
		SoundController.instance.PlaySound(Sounds.ButtonClick);
		if (PlayerPrefs.GetInt("Music", 1) == 1)
		{
			MusicController.instance.ActivateMainTrack();
		}
	}

	/// <summary>
	/// Sets the flag without the click, tutorial check or music that StartGame adds.
	/// </summary>
	public void StartGameSave()
	{
		gameStarted = true;
	}

	public void CheckForItemsToBuy()
	{
		shopController.CanPurchaseNewEgg();
	}

	/// <summary>
	/// Refreshes the items from animalsData each time the shop opens, and hides the new-item badge
	/// permanently rather than only while the popup is open.
	/// </summary>
	public void Shop()
	{
		popupsManager.ShowPopup(Popups.Shop);
		DeactivateNoDecorateGroup();
		shopController.RefreshShop(animalsData);
		shopController.newItemNotification.HidePermanent();
		SoundController.instance.PlaySound(Sounds.ButtonClick);
	}

	public void TryShowShopNotification()
	{
		shopController.CanPurchaseNewEgg();
	}

	/// <summary>
	/// After closing, checks again whether a new egg can be bought, so the badge reflects purchases
	/// made in the shop.
	/// </summary>
	public void ShopClose()
	{
		popupsManager.GetPopup(Popups.Shop).gameObject.SetActive(value: false);
		ActivateNoDecorateGroup();
		popupActive = false;
		shopController.RefreshShop(animalsData);
		shopController.CanPurchaseNewEgg();
	}

	private void ResetDraggableItems()
	{
		uiFoodBox.CancelInteraction();
		uiMilkBottle.CancelInteraction();
	}

	/// <summary>
	/// Called from Start before any drag can happen, so the stored positions are the resting
	/// positions from the layout.
	/// </summary>
	private void SetDraggableItemsInitPos()
	{
		uiFoodBox.initialPos = uiFoodBox.transform.localPosition;
		uiMilkBottle.initialPos = uiMilkBottle.transform.localPosition;
	}

	/// <summary>
	/// Sets the mixer's "MusicVolume" to 0 dB when the toggle is on and -80 dB when off. The choice
	/// is saved as 1 or 0 under "Music", which StartGame and Start read.
	/// </summary>
	public void ToggleMusic()
	{
		if (!skipSound)
		{
			SoundController.instance.PlaySound(Sounds.ButtonClick);
		}
		mixer.SetFloat("MusicVolume", toggleMusic.isOn ? 0f : -80f);
		PlayerPrefs.SetInt("Music", toggleMusic.isOn ? 1 : 0);
	}

	public void ToggleSFX()
	{
		if (!skipSound)
		{
			SoundController.instance.PlaySound(Sounds.ButtonClick);
		}
		mixer.SetFloat("SFXVolume", toggleSFX.isOn ? 0f : -80f);
		PlayerPrefs.SetInt("SFX", toggleSFX.isOn ? 1 : 0);
	}

	/// <summary>
	/// Acts only inside the room. Setting goBack makes Update fade out, hide ads and call
	/// GameStopped, which reloads the scene to the menu.
	/// </summary>
	public void Back()
	{
		if (inGame)
		{
			goBack = true;
			SoundController.instance.PlaySound(Sounds.ButtonExit);
			MusicController.instance.DisableMainTrack();
			MusicController.instance.ActivateIntroMusic();
		}
	}

	/// <summary>
	/// Linear search of the adult list; returns null when no entry has the id.
	/// </summary>
	public AnimalBehaviour FindAnimalByID(int id)
	{
		int count = animals.Count;
		for (int i = 0; i < count; i++)
		{
			if (animals[i].animalData.id == id)
			{
				return animals[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Searches adults first, then babies. The second loop always runs, so a baby match replaces an
	/// adult match. Returns AnimalLifeTypes.Null when neither list has the type.
	/// </summary>
	public AnimalLifeTypes GetAnimalLifeType(AnimalTypes _skin)
	{
		AnimalLifeTypes result = AnimalLifeTypes.Null;
		foreach (AnimalBehaviour animal in animals)
		{
			if (animal.animalData != null && animal.animalData.type == _skin)
			{
				result = animal.animalData.lifeType;
				break;
			}
		}
		foreach (AnimalBabyBehaviour babyAnimal in babyAnimals)
		{
			if (babyAnimal.animalData.type == _skin)
			{
				result = babyAnimal.animalData.lifeType;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Update calls this for every type each frame to decide whether the matching machine can
	/// unlock.
	/// </summary>
	public bool AnimalExists(AnimalTypes _skin)
	{
		bool exists = false;
		foreach (AnimalBehaviour animal in animals)
		{
			if (animal.animalData != null && animal.animalData.type == _skin)
			{
				exists = true;
				break;
			}
		}
		foreach (AnimalBabyBehaviour babyAnimal in babyAnimals)
		{
			if (babyAnimal.animalData.type == _skin)
			{
				exists = true;
				break;
			}
		}
		return exists;
	}

	/// <summary>
	/// Compares enum names and looks only at the adult list; returns true only when the first match
	/// is an adult.
	/// </summary>
	public bool IsSkinActive(string _skin)
	{
		bool result = false;
		foreach (AnimalBehaviour animal in animals)
		{
			if (animal.animalData.type.ToString() == _skin)
			{
				result = animal.animalData.lifeType == AnimalLifeTypes.Adult;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Places and saves a gift box. ItemLevel gifts sit on the display item for the stored
	/// "ToyGiftIndex", and no gift is made if that item does not exist. Other gifts go to depth 1.5
	/// at the camera's x unless a custom position is given.
	/// </summary>
	public void CreateGift(GiftboxType type, bool isCustomPos, Vector3 customPos)
	{
		Vector3 position = customPos;
		if (!isCustomPos)
		{
			position.x = gameCamera.transform.position.x;
		}
		int toyGiftIndex = PlayerPrefs.GetInt("ToyGiftIndex");
		if (type == GiftboxType.ItemLevel)
		{
			GameObject displayItemByLevel = ItemsDisplay.instance.GetDisplayItemByLevel(toyGiftIndex - 1);
			if (displayItemByLevel)
			{
				position.x = displayItemByLevel.transform.GetChild(0).position.x;
				position.z = displayItemByLevel.transform.GetChild(0).position.z;
				position.y = displayItemByLevel.transform.GetChild(0).position.y;
				ExtendRoom();
				// When the display is sorted, the index is recomputed from the item and raised by
				// one, so the shared minus one below stores the item's own index.
				if (ItemsDisplay.instance.sort)
				{
					toyGiftIndex = ItemsDisplay.instance.GetToyGiftIndexByItem(displayItemByLevel);
					toyGiftIndex++;
				}
			}
			else
			{
				return;
			}
		}
		else
		{
			position.z = 1.5f;
			position.y = GetYFromZ(position.z);
		}
		// Coin gifts override the depth to -0.5 and move to x 8 when babies exist. Setting
		// "CoinGiftActive" stops TryCreateCoinRewardGift from making another.
		if (type == GiftboxType.Coins)
		{
			PlayerPrefs.SetInt("CoinGiftActive", 1);
			if (babyAnimals.Count > 0)
			{
				position.x = 8f;
			}
			position.z = -0.5f;
			position.y = GetYFromZ(position.z);
		}
		GameObject giftObject = UnityEngine.Object.Instantiate(prefabGiftCoins, position, Quaternion.identity, gameParent);
		// Coin gifts carry 10 coins and other gifts 0; the last byte is the display index the gift
		// belongs to.
		GiftData giftData = new GiftData(position.x, position.z, (byte)type, (byte)((type == GiftboxType.Coins) ? 10 : 0), (byte)(toyGiftIndex - 1));
		switch (type)
		{
		// Linking the gift to an existing room object lets GetGiftsMinMax widen the room around
		// it; go is not assigned here for the other types.
		case GiftboxType.Portal:
			giftData.go = portalController.gameObject;
			break;
		case GiftboxType.ClothesRack:
			giftData.go = demaskingMachine.gameObject;
			break;
		}
		listGifts.list.Add(giftData);
		SaveGifts();
		Giftbox giftbox = giftObject.GetComponent<Giftbox>();
		giftbox.type = type;
		giftbox.giftData = giftData;
		giftbox.giftCoinsAmount = 10;
		SoundController.instance.PlaySound(Sounds.GiftAppear);
		ExtendRoom();
	}

	/// <summary>
	/// Creates an egg. A special spawn uses the fixed slot from GetSpecialSpawnPosition and keeps
	/// the id that AnimalData.Init gave it. A bought egg takes the next free egg slot, a random
	/// depth between -3 and -1 and the next animalId, and pulls the camera to it.
	/// </summary>
	public void SpawnAnimal(AnimalTypes _animalType, bool _specialSpawn = false)
	{
		Vector3 spawnPosition = Vector3.zero;
		if (_specialSpawn)
		{
			SoundController.instance.PlaySound(Sounds.AnimalEggAppear);
			spawnPosition = GetSpecialSpawnPosition();
		}
		else
		{
            SoundController.instance.PlaySound(Sounds.Buy);
            spawnPosition.x = gameCamera.transform.position.x;
			spawnPosition.x = GetEggXPos();
			spawnPosition.z = UnityEngine.Random.Range(-3f, -1f);
		}
		GameObject eggObject = UnityEngine.Object.Instantiate(prefabAnimalBaby, spawnPosition, Quaternion.identity, gameParent);
		AnimalData animalData = new AnimalData();
		animalData.Init(_animalType, AnimalLifeTypes.Egg);
		if (_specialSpawn)
		{
			// "<type>Number" holds the egg's id; SpawnSingleAnimal reads it back when the egg is
			// restored.
			PlayerPrefs.SetInt(_animalType + "Number", animalData.id);
		}
		else
		{
			PlayerPrefs.SetInt(_animalType + "Number", animalId);
			animalData.id = animalId++;
			PlayerPrefs.SetInt("AnimalId", animalId);
			float cameraHalfWidth = gameCamera.orthographicSize * gameCamera.aspect;
			Vector3 position = gameCamera.transform.position;
			// The camera's x is clamped so its view stays inside the room, using a half width of
			// orthographicSize times aspect.
			position.x = Mathf.Clamp(spawnPosition.x, 0f - roomWidthLeft + cameraHalfWidth, roomWidthRight - cameraHalfWidth);
			gameCamera.transform.position = position;
		}
		eggObject.GetComponent<AnimalBabyBehaviour>().SetAnimalData(animalData);
	}

	/// <summary>
	/// Always uses slot 18 of eggPositions at depth -2, so that array needs at least 19 entries.
	/// </summary>
	public Vector3 GetSpecialSpawnPosition()
	{
		Vector3 position = Vector3.zero;
		position.x = gameCamera.transform.position.x;
		position.x = GetEggXPos(18);
		position.z = -2f;
		return position;
	}

	/// <summary>
	/// Maps depth to height linearly, with a larger z giving a larger y: z -0.5 gives about -0.182
	/// and z 3 about 1.092.
	/// </summary>
	public float GetYFromZ(float z)
	{
		return z / 2.7475f;
	}

	/// <summary>
	/// Sets the static instance, coinsBar and uiContainer first, since static helpers and other
	/// scripts go through them.
	/// </summary>
	private void Awake()
	{
		instance = this;
		imgFade.color = new UnityEngine.Color(0f, 0f, 0f, fade);
		coinsBar = _coinsBar;
		uiContainer = _uiContainer;

		// The channel name picks which of the two logos is shown; the early return skips the
		// default assignment.
		if (WJUtils.GetChannelName() == "HUAWEI_GAME")
        {
			logo_Fluvsies.SetActive(false);
			logo_Fenrefen.SetActive(true);
			return;
		}
		logo_Fluvsies.SetActive(true);
		logo_Fenrefen.SetActive(false);
	}

	/// <summary>
	/// Registers an adult, then refreshes the shop and games badges and, when a machine exists, its
	/// hint and idle animation, since another adult can change what is available.
	/// </summary>
	public static void AddNewAnimal(AnimalBehaviour _animal)
	{
		instance.animals.Add(_animal);
		instance.shopController.CanPurchaseNewEgg();
		instance.gamesManager.TryShowNotification();
		if (instance.machine)
		{
			instance.machine.matchingHint.TryShowHint();
			instance.machine.SetMachineIdleAnim();
		}
	}

	/// <summary>
	/// Stores only x and z, as strings with two decimals. GetPosition returns y as 0, so callers
	/// recompute it with GetYFromZ. Missing keys read back as 0.
	/// </summary>
	public void SavePosition(string key, Vector3 pos)
	{
		PlayerPrefs.SetString(key + "x", pos.x.ToString("0.00"));
		PlayerPrefs.SetString(key + "z", pos.z.ToString("0.00"));
	}

	public Vector3 GetPosition(string key)
	{
		return new Vector3(float.Parse(PlayerPrefs.GetString(key + "x", "0")), 0f, float.Parse(PlayerPrefs.GetString(key + "z", "0")));
	}

	/// <summary>
	/// Writes the whole list on each call; callers save after every change.
	/// </summary>
	public void SaveTrash()
	{
		PlayerDataManager.Instance.SetAsJson("TrashList", listTrash);
	}

	public void SaveGifts()
	{
		PlayerDataManager.Instance.SetAsJson("GiftList", listGifts);
	}

	/// <summary>
	/// Recomputes the room from its objects, then pushes one wall out so x keeps a 6 unit margin.
	/// With roomWidthLeft 18 and x -30, -36 is below -18, so roomWidthLeft becomes 36 and the left
	/// wall moves to -35. Only one side can change per call.
	/// </summary>
	public void ExtendRoomWidth(float x)
	{
		ExtendRoom();
		float margin = 6f;
		if (x - margin < 0f - roomWidthLeft)
		{
			roomWidthLeft = 0f - x + margin;
			leftWall.localPosition = new Vector3(0f - roomWidthLeft + 1f, 2.1f, 5f);
		}
		else if (x + margin > roomWidthRight)
		{
			roomWidthRight = x + margin;
			rightWall.localPosition = new Vector3(roomWidthRight - 1f, 2.1f, 5f);
		}
	}

	/// <summary>
	/// With orthographicSize 5 and aspect 1.6 the half width is 8, so with widths 18 and 14 the
	/// camera x is clamped to between -10 and 6.
	/// </summary>
	public void SetCameraX(float _x)
	{
		float cameraHalfWidth = gameCamera.orthographicSize * gameCamera.aspect;
		Vector3 position = gameCamera.transform.position;
		position.x = Mathf.Clamp(_x, 0f - roomWidthLeft + cameraHalfWidth, roomWidthRight - cameraHalfWidth);
		gameCamera.transform.position = position;
	}

	/// <summary>
	/// Sets each half-width to the farthest object on that side plus a 6 unit margin, and places
	/// the walls 1 unit inside those bounds. GetRoomWidth has fixed floors, so the left half-width
	/// is at least 18 and the right at least 14.
	/// </summary>
	public void ExtendRoom()
	{
		float margin = 6f;
		Vector2 roomWidth = GetRoomWidth();
		roomWidthLeft = roomWidth.x + margin;
		roomWidthRight = roomWidth.y + margin;
		leftWall.localPosition = new Vector3(0f - roomWidthLeft + 1f, 2.1f, 5f);
		rightWall.localPosition = new Vector3(roomWidthRight - 1f, 2.1f, 5f);
	}

	/// <summary>
	/// Both bounds start at 0, so the result always includes x 0; paintings flagged willDestroy are
	/// ignored.
	/// </summary>
	private Vector2 GetPaintingsMinMax()
	{
		float min = 0f;
		float max = 0f;
		foreach (Painting painting in paintings)
		{
			if (painting && !painting.willDestroy)
			{
				if (painting.transform.position.x < min)
				{
					min = painting.transform.position.x;
				}
				if (painting.transform.position.x > max)
				{
					max = painting.transform.position.x;
				}
			}
		}
		return new Vector2(min, max);
	}

	/// <summary>
	/// Adds the rack's x as a minimum only while the rack is active. Its max stays 0, which is
	/// below the fixed 8 that GetRoomWidth always includes.
	/// </summary>
	private Vector2 GetClothingRackMinMax()
	{
		float min = 0f;
		float max = 0f;
		if (ClothesRack.activeSelf)
		{
			min = ClothesRack.transform.position.x;
		}
		return new Vector2(min, max);
	}

	private Vector2 GetGiftsMinMax()
	{
		float min = 0f;
		float max = 0f;
		foreach (GiftData gift in listGifts.list)
		{
			if (gift.go)
			{
				if (gift.go.transform.position.x < min)
				{
					min = gift.go.transform.position.x;
				}
				if (gift.go.transform.position.x > max)
				{
					max = gift.go.transform.position.x;
				}
			}
		}
		return new Vector2(min, max);
	}

	/// <summary>
	/// Takes the smallest min and largest max over every source, each truncated to int, with -12
	/// and 8 as fixed entries, so the result is at least (12, 8). Example: if items span -20.7 to 5
	/// and nothing else is wider, min is -20 and max is 8, giving (20, 8).
	/// </summary>
	private Vector2 GetRoomWidth()
	{
		Vector2 itemsMinMax = ItemsDisplay.instance.GetMinMax();
		Vector2 trophiesMinMax = trophies.GetMinMax();
		Vector2 paintingsMinMax = GetPaintingsMinMax();
		Vector2 giftsMinMax = GetGiftsMinMax();
		Vector2 clothingRackMinMax = GetClothingRackMinMax();
		Vector2 minMaxPosition = portalController.GetMinMaxPosition();
		int[] minValues = new int[7]
		{
			(int)minMaxPosition.x,
			(int)itemsMinMax.x,
			(int)trophiesMinMax.x,
			(int)paintingsMinMax.x,
			(int)giftsMinMax.x,
			(int)clothingRackMinMax.x,
			-12
		};
		int[] maxValues = new int[7]
		{
			(int)minMaxPosition.y,
			(int)itemsMinMax.y,
			(int)trophiesMinMax.y,
			(int)paintingsMinMax.y,
			(int)giftsMinMax.y,
			(int)clothingRackMinMax.y,
			8
		};
		return new Vector2(Mathf.Abs(minValues.Min()), Mathf.Abs(maxValues.Max()));
	}

	/// <summary>
	/// Rebuilds the room from saved data in a fixed order: trash, display items, decorations,
	/// gifts, shop ownership, coins, animals and eggs, the portal gift, the matching machine, trash
	/// that piled up while away, then the clothes rack. ExtendRoom runs after the steps that place
	/// objects, since each can move the bounds.
	/// </summary>
	private void LoadData()
	{
		listTrash = PlayerDataManager.Instance.GetFromJson<TrashList>("TrashList");
		int count = listTrash.list.Count;
		for (int i = 0; i < count; i++)
		{
			Vector3 trashPosition = Vector3.zero;
			trashPosition.x = listTrash.list[i].x;
			trashPosition.z = listTrash.list[i].z;
			// Type 3 is the coin from CreateCoinInstance, which saves its own height; other trash
			// gets its height from its depth.
			if (listTrash.list[i].type != 3)
			{
				trashPosition.y = GetYFromZ(trashPosition.z);
			}
			else
			{
				trashPosition.y = listTrash.list[i].y;
			}
			// Entries in the x band from -60 to -40 get a random height instead, and their z is
			// passed through GetYFromZ.
			if (trashPosition.x >= -60f && trashPosition.x <= -40f)
			{
				trashPosition.y = UnityEngine.Random.Range(0.24f, 1.25f);
				trashPosition.z = instance.GetYFromZ(trashPosition.z);
			}
			GameObject trashObject = UnityEngine.Object.Instantiate(prefabsTrash[listTrash.list[i].type], trashPosition, Quaternion.identity, gameParent);
			trashObject.GetComponent<TrashBehaviour>().trashData = listTrash.list[i];
			listTrash.list[i].go = trashObject;
		}
		ItemsDisplay.instance.DisplayItems();
		if (newPainting > -1)
		{
			Vector3 zero2 = Vector3.zero;
			zero2.x = paintings[newPainting].transform.position.x;
		}
		int decorationCount = decorations.Count;
		for (int j = 0; j < decorationCount; j++)
		{
			if (decorations[j])
			{
				decorations[j].Init();
			}
		}
		listGifts = PlayerDataManager.Instance.GetFromJson<GiftList>("GiftList");
		count = listGifts.list.Count;
		for (int k = 0; k < count; k++)
		{
			Vector3 giftPosition = Vector3.zero;
			giftPosition.x = listGifts.list[k].x;
			giftPosition.z = listGifts.list[k].z;
			giftPosition.y = GetYFromZ(giftPosition.z);
			// Looks up the display item by the stored index for every gift, but only ItemLevel
			// gifts, or other gifts saved at x 0, are moved onto it.
			GameObject displayItemByLevel = ItemsDisplay.instance.GetDisplayItemByLevel(listGifts.list[k].giftIndex);
			if (displayItemByLevel && listGifts.list[k].type == (int)GiftboxType.ItemLevel)
			{
				giftPosition.x = displayItemByLevel.transform.GetChild(0).position.x;
				giftPosition.z = displayItemByLevel.transform.GetChild(0).position.z;
				giftPosition.y = displayItemByLevel.transform.GetChild(0).position.y;
				if (ItemsDisplay.instance.sort)
				{
					listGifts.list[k].giftIndex = (byte)ItemsDisplay.instance.GetToyGiftIndexByItem(displayItemByLevel);
				}
			}
			else if (listGifts.list[k].type == (int)GiftboxType.MatchingMachine)
			{
				giftPosition.x = 0f;
				giftPosition.z = 3f;
				giftPosition.y = GetYFromZ(giftPosition.z);
			}
			else if (giftPosition.x == 0f && displayItemByLevel)
			{
				giftPosition.x = displayItemByLevel.transform.GetChild(0).position.x;
				giftPosition.z = displayItemByLevel.transform.GetChild(0).position.z;
				giftPosition.y = displayItemByLevel.transform.GetChild(0).position.y + GetYFromZ(displayItemByLevel.transform.position.z);
			}
			GameObject giftObject = UnityEngine.Object.Instantiate(prefabGiftCoins, giftPosition, Quaternion.identity, gameParent);
			Giftbox giftbox = giftObject.GetComponent<Giftbox>();
			giftbox.type = (GiftboxType)listGifts.list[k].type;
			giftbox.giftCoinsAmount = listGifts.list[k].coinAmount;
			giftbox.giftData = listGifts.list[k];
			listGifts.list[k].go = giftObject;
			ExtendRoom();
			// Each restored gift pulls the camera, so the last gift in the list decides where the
			// view starts.
			SetCameraX(giftPosition.x);
		}
		animalId = PlayerPrefs.GetInt("AnimalId");
		uiGames.SetActive(PlayerPrefs.GetInt("GamesUnlocked") == 1);
		shopController.RefreshShop(animalsData);
		// A "Shop<name>" value of 1 marks the item owned and hides its price button.
		foreach (ShopItemData shopItemData in instance.selectedShopItems)
		{
			if (PlayerPrefs.GetInt("Shop" + shopItemData.name) == 1)
			{
				if (shopItemData.priceButton)
				{
					shopItemData.priceButton.gameObject.SetActive(false);
				}
				shopItemData.owned = true;
			}
		}
		coinsBar.value = PlayerPrefs.GetInt("Coins");
		coinsBar.text.text = coinsBar.value.ToString();
		// Tries every enum value; SpawnSingleAnimal skips types whose saved life type is None.
		int animalTypeCount = Enum.GetNames(typeof(AnimalTypes)).Length;
		for (int l = 0; l < animalTypeCount; l++)
		{
			SpawnSingleAnimal((AnimalTypes)l);
		}
		portalController.TrySpawnPortalGift(false);
		ExtendRoom();
		// The machine is restored only after it has been bought. It lands at the saved x but
		// always at depth 2, with a Saveable keyed "MatchingMachine".
		if (PlayerPrefs.GetInt("MatchingMachine", 0) == 1)
		{
			Vector3 position = GetPosition("MatchingMachine");
			position.z = 2f;
			position.y = GetYFromZ(position.z);
			GameObject machineObject = UnityEngine.Object.Instantiate(prefabMatchingMachine, position, Quaternion.identity, gameParent);
			machine = machineObject.GetComponent<Machine>();
			Saveable saveable = machineObject.AddComponent<Saveable>();
			saveable.key = "MatchingMachine";
		}
		// Without a saved "LastTime", the time away counts as zero. Update refreshes that value
		// every second while in the room.
		DateTime lastTime = PlayerPrefs.HasKey("LastTime") ? PlayerDataManager.Instance.GetDateTimeSetting("LastTime") : DateTime.Now;
		// The limit grows with the number of adults: 0 or 1 gives 5, 2 gives 8, 3 gives 10, and 4
		// or more gives the count plus 8.
		int trashLimit = 5;
		if (animals.Count == 2)
		{
			trashLimit = 8;
		}
		else if (animals.Count == 3)
		{
			trashLimit = 10;
		}
		else if (animals.Count >= 4)
		{
			trashLimit = animals.Count + 8;
		}
		// Spawns one item per adult for each full 5 minutes away, capped by the limit, minus trash
		// already present. Example: 3 adults away for 20 minutes give 4 times 3, which is 12,
		// capped at 10; with 4 items already on the floor, 6 are spawned. A negative result spawns
		// none.
		int trashToSpawn = Mathf.Min(trashLimit, Mathf.FloorToInt((float)(DateTime.Now.Subtract(lastTime).TotalSeconds / 300.0)) * animals.Count) - listTrash.list.Count;
		for (int m = 0; m < trashToSpawn; m++)
		{
			// The int overload of Range excludes the top, giving 0 to Length - 2. Shifting values
			// of 3 and up skips type 3, which is kept for coins: with six prefabs the types are 0,
			// 1, 2, 4 and 5.
			int trashType = UnityEngine.Random.Range(0, prefabsTrash.Length - 1);
			if (trashType >= 3)
			{
				trashType++;
			}
			Vector3 trashPosition = new Vector3(UnityEngine.Random.Range(0f - roomWidthLeft + 1f, roomWidthRight - 1f), 0f, UnityEngine.Random.Range(-4f, 1f));
			trashPosition.y = GetYFromZ(trashPosition.z);
			if (trashPosition.x >= -60f && trashPosition.x <= -40f)
			{
				trashPosition.y = UnityEngine.Random.Range(0.24f, 1.25f);
				trashPosition.z = instance.GetYFromZ(trashPosition.z);
			}
			GameObject trashObject = UnityEngine.Object.Instantiate(prefabsTrash[trashType], trashPosition, Quaternion.identity, gameParent);
			TrashData trashData = new TrashData(trashObject.transform.position.x, trashObject.transform.position.z, (byte)trashType);
			trashObject.GetComponent<TrashBehaviour>().trashData = trashData;
			listTrash.list.Add(trashData);
			SaveTrash();
		}
		// Stamps the current time after spawning, so the same time away is not counted again on
		// the next load.
		PlayerPrefs.SetString("LastTime", DateTime.Now.ToString(CultureInfo.InvariantCulture));
		TryInitClothesRack();
		ExtendRoom();
	}

	/// <summary>
	/// Restores one animal type from its saved life type and position. Baby or later stages become
	/// a full animal on the adult list, with x clamped into the room. Earlier stages become an egg
	/// object with the id saved under "&lt;type&gt;Number". forceSpawn turns a None type into an
	/// egg.
	/// </summary>
	private void SpawnSingleAnimal(AnimalTypes animalType, bool forceSpawn = false)
	{
		AnimalLifeTypes animalLifeType = PlayerDataManager.Instance.GetAnimalLifeType(animalType);
		if (animalLifeType == AnimalLifeTypes.None && forceSpawn)
		{
			animalLifeType = AnimalLifeTypes.Egg;
		}
		if (animalLifeType != AnimalLifeTypes.None)
		{
			Vector3 position = GetPosition(animalType.ToString());
			// Positions in the x band from -60 to -40 are put at depth 2; anywhere else the depth
			// is kept between -4 and 0.
			if (position.x >= -60f && position.x <= -40f)
			{
				position.z = 2f;
			}
			else
			{
				position.z = Mathf.Clamp(position.z, -4f, 0f);
			}
			position.y = GetYFromZ(position.z);
			if (animalLifeType >= AnimalLifeTypes.Baby)
			{
				Vector2 roomWidth = GetRoomWidth();
				GameObject animalObject = UnityEngine.Object.Instantiate(prefabAnimal, new Vector3(Mathf.Clamp(position.x, 0f - roomWidth.x, roomWidth.y), position.y, position.z), Quaternion.identity, gameParent);
				Saveable saveable = animalObject.AddComponent<Saveable>();
				saveable.key = animalType.ToString();
				AnimalBehaviour animal = animalObject.GetComponent<AnimalBehaviour>();
				// forceInit, initAs and lifeType are set before InitStart, so the animal starts as
				// this saved type and stage.
				animal.forceInit = true;
                animal.initAs = animalType;
                animal.lifeType = animalLifeType;
                animal.InitStart();
                AddNewAnimal(animal);
                ExtendRoom();
                if (recipientAnimal == (int)animalType)
                {
                    float cameraHalfWidth = gameCamera.orthographicSize * gameCamera.aspect;
                    Vector3 cameraPosition = gameCamera.transform.position;
                    cameraPosition.x = Mathf.Clamp(position.x, 0f - roomWidthLeft + cameraHalfWidth, roomWidthRight - cameraHalfWidth);
                    gameCamera.transform.position = cameraPosition;
                    recipientAnimal = -1;
                    animal.ShowHatReceiveFX();
                }
            }
            else
			{
				AnimalData animalData = new AnimalData();
				animalData.Init(animalType, animalLifeType);
				animalData.id = PlayerPrefs.GetInt(animalType + "Number");
				GameObject eggObject = UnityEngine.Object.Instantiate(prefabAnimalBaby, position, Quaternion.identity, gameParent);
				eggObject.GetComponent<AnimalBabyBehaviour>().SetAnimalData(animalData);
				Saveable eggSaveable = eggObject.AddComponent<Saveable>();
				eggSaveable.key = animalType.ToString();
			}
		}
	}

	/// <summary>
	/// An owned rack is shown directly. Otherwise the rack stays hidden until some adult has a hat,
	/// which triggers a one-time rack gift.
	/// </summary>
	public void TryInitClothesRack()
	{
		ClothesRack.SetActive(false);
		if (PlayerPrefs.GetInt("ClothesRackOwned", 0) == 1)
		{
			ClothesRack.SetActive(true);
			return;
		}
		foreach (AnimalBehaviour animal in animals)
		{
			if (animal.DoesHatExist())
			{
				InitClothesRackGift();
				break;
			}
		}
	}

	/// <summary>
	/// "ClothesRackUnlocked" makes this run once. The new gift is found by type, and because
	/// CreateGift linked it to the demasking machine, the camera moves to that machine.
	/// </summary>
	private void InitClothesRackGift()
	{
		if (PlayerPrefs.GetInt("ClothesRackUnlocked", 0) == 0)
		{
			PlayerPrefs.SetInt("ClothesRackUnlocked", 1);
			CreateGift(GiftboxType.ClothesRack, true, ClothesRack.transform.GetChild(0).position);
			GiftData giftData = listGifts.list.Find((GiftData c) => c.type == (int)GiftboxType.ClothesRack);
			SetCameraX(giftData.go.transform.position.x);
		}
	}

	/// <summary>
	/// Coins share the trash list as type 3. Unlike other trash they save their own y, which
	/// LoadData restores.
	/// </summary>
	public GameObject CreateCoinInstance(Vector3 pos)
	{
		int coinTrashType = 3;
		GameObject coin = UnityEngine.Object.Instantiate(prefabsTrash[coinTrashType], pos, Quaternion.identity, gameParent);
		TrashData trashData = new TrashData(coin.transform.position.x, coin.transform.position.z, (byte)coinTrashType);
		trashData.y = pos.y;
		coin.GetComponent<TrashBehaviour>().trashData = trashData;
		listTrash.list.Add(trashData);
		SaveTrash();
		return coin;
	}

	public void DebugExit()
	{
		Application.Quit();
	}

	public void DebugClick()
	{
		
	}

	public void DebugGetGold()
	{
		PlayerPrefs.SetInt("Coins", 99999);
	}

	/// <summary>
	/// Zeroes the hatch timers and writes the earliest DateTime under "Egg" plus each enum's
	/// numeric value, such as "Egg3", since the loop variable is an int.
	/// </summary>
	public void DebugResetHatchTimes()
	{
		for (int i = 0; i < timersEggHatch.Length; i++)
		{
			timersEggHatch[i] = 0f;
		}
		foreach (int item in Enum.GetValues(typeof(AnimalTypes)))
		{
			string key = "Egg" + item;
			PlayerPrefs.SetString(key, DateTime.MinValue.ToString(CultureInfo.InvariantCulture));
		}
	}

	/// <summary>
	/// Marks trophies 0 through 9 as owned and sets the level to 10.
	/// </summary>
	public void UnlockAllTrophies()
	{
		for (int i = 0; i < 10; i++)
		{
			PlayerPrefs.SetInt("trophie" + i + "owned", 1);
		}
		PlayerDataManager.Instance.TrophieLevel = 10;
	}

	public void DebugCheckPass()
	{
		if (debugPass.text == "")
		{
			DebugMode(_value: true);
			return;
		}
		debugPass.gameObject.SetActive(false);
		DebugMode(_value: false);
	}

	public void DebugMode(bool _value)
	{
		debugObj.SetActive(_value);
		debugPass.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Restores settings and UI once the scene starts. When inGame is still set from an earlier
	/// scene, the room is built at once without waiting for the fade. skipSound is cleared last, so
	/// toggle changes made here stay silent.
	/// </summary>
	private void Start()
	{
		LocalNotification.ClearNotifications();
		if (Debug.isDebugBuild)
		{
			emergencyDebugExit.SetActive(true);
		}
		if (WJUtils.GetChannelName() == "HUAWEI" || WJUtils.GetChannelName() == "HUAWEI_GAME")
		{
			healthNotice.SetActive(false);
		}
		SetDraggableItemsInitPos();
		firstRun = false;
		// Assigns the same array reference, so changes made through either field are shared.
		selectedShopItems = shopItems;
		uiMenu.SetActive(value: true);
		InitializeAnimationSkeletons();
		if (inGame)
		{
			gameStarted = true;
			GameStarted();
		}
		ScaleByZ.offs = 0;
		Application.targetFrameRate = 60;
		timeBetweenAnimalInteraction = _timeBetweenAnimalInteraction;
		animalInteractionCountdown = timeBetweenAnimalInteraction;
		toggleMusic.isOn = PlayerPrefs.GetInt("Music", 1) == 1;
		toggleSFX.isOn = PlayerPrefs.GetInt("SFX", 1) == 1;
		// Loaded here so Update does not create the machine gift a second time.
		matchingMachineUnlocked = PlayerPrefs.GetInt("MatchingMachineUnlocked", 0) == 1;
		skipSound = false;
	}

	/// <summary>
	/// Builds one skeleton per animal type except enum value 0. Each type picks one of the three
	/// data assets by the integer value of its unicorn type, which must therefore be 0, 1 or 2.
	/// </summary>
	private void InitializeAnimationSkeletons()
	{
		SkeletonData[] skeletonDatas = new SkeletonData[3]
		{
			smallSkeletonData.GetSkeletonData(quiet: true),
			tallSkeletonData.GetSkeletonData(quiet: true),
			flyingSkeletonData.GetSkeletonData(quiet: true)
		};
		int skeletonCount = Enum.GetNames(typeof(AnimalTypes)).Length - 1;
		skeletons = new Skeleton[skeletonCount];
		for (int i = 0; i < skeletonCount; i++)
		{
			skeletons[i] = new Skeleton(skeletonDatas[(int)AnimalData.GetUnicornTypeFromAnimalType((AnimalTypes)(i + 1))]);
		}
	}

	/// <summary>
	/// Sets "CoinGiftActive" when a coin gift box is already in the room, so
	/// TryCreateCoinRewardGift does not add another.
	/// </summary>
	public void CheckIfGiftExists()
	{
		int childCount = gameParent.childCount;
		for (int i = 0; i < childCount; i++)
		{
			Giftbox giftbox = gameParent.GetChild(i).GetComponent<Giftbox>();
			if (giftbox && giftbox.type == GiftboxType.Coins && PlayerPrefs.GetInt("CoinGiftActive") != 1)
			{
				PlayerPrefs.SetInt("CoinGiftActive", 1);
			}
		}
	}

	/// <summary>
	/// Whole seconds since the Unix epoch in UTC, truncated to int.
	/// </summary>
	private int GetTime()
	{
		DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		return (int)(DateTime.UtcNow - epoch).TotalSeconds;
	}

	/// <summary>
	/// Schedules the egg notification and stores the exit time that TryCreateCoinRewardGift reads
	/// later.
	/// </summary>
	private void OnApplicationQuit()
	{
		AddHatchNotification();
		PlayerPrefs.SetInt("appExitTime", GetTime());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Deletes every preference and the saved Picture0 to Picture3 images under the persistent data
	/// path.
	/// </summary>
	public void ClearData()
	{
		PlayerPrefs.DeleteAll();
		for (int i = 0; i < 4; i++)
		{
			string path = Application.persistentDataPath + "/Picture" + i + ".png";
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}
	}

	/// <summary>
	/// Saves, restores the UI and destroys every room object before reloading the Game scene.
	/// Destroy takes effect after the frame, so indexing up to the original child count stays valid
	/// while the loop runs.
	/// </summary>
	private void GameStopped()
	{
		PlayerPrefs.Save();
		uiDecorate.SetActive(value: false);
		uiNoDecorate.SetActive(value: true);
		gameParent.gameObject.SetActive(value: true);
		int childCount = gameParent.childCount;
		for (int i = 0; i < childCount; i++)
		{
			UnityEngine.Object.Destroy(gameParent.GetChild(i).gameObject);
		}
		uiMenu.SetActive(value: true);
		uiGame.SetActive(value: false);
		SoundController.instance.StopSourceSound();
		SceneManager.LoadScene((int)Scenes.Game);
	}

	/// <summary>
	/// Builds the room after the fade: UI swap, trophies, paintings, then LoadData, the coin reward
	/// and any pending painting reveal. Paintings are initialised before LoadData, which sizes the
	/// room from them.
	/// </summary>
	private void GameStarted()
	{
		BannerLogic.ShowBanner(Common.AdsPosition.Top);
		moreGameButton.transform.SetParent(uiGame.transform);
		if (PlayerPrefs.GetInt("gameLaunched") != 1)
		{
			PlayerPrefs.SetInt("gameLaunched", 1);
		}
		Vector3 eggPosition = Vector3.zero;
		eggPosition.x = gameCamera.transform.position.x;
		eggPosition.z = 0f;
		eggPosition.y = GetYFromZ(eggPosition.z);
		uiMenu.SetActive(value: false);
		uiGame.SetActive(value: true);
		trophies.InitTrophies();
		// Needs trophieLevel of at least 1, since the trophy at trophieLevel - 1 is used; the flag
		// is cleared so this happens once.
		if (PlayerPrefs.GetInt("scrollToTrophy", 0) == 1)
		{
			float cameraHalfWidth = gameCamera.orthographicSize * gameCamera.aspect;
			Vector3 cameraPosition = gameCamera.transform.position;
			cameraPosition.x = Mathf.Clamp(trophies.trophies[trophies.trophieLevel - 1].transform.position.x, 0f - roomWidthLeft + cameraHalfWidth, roomWidthRight - cameraHalfWidth);
			gameCamera.transform.position = cameraPosition;
			UnityEngine.Object.Instantiate(prefabFXStars, trophies.trophies[trophies.trophieLevel - 1].transform.position, Quaternion.identity);
			PlayerPrefs.SetInt("scrollToTrophy", 0);
			SoundController.instance.PlaySound(Sounds.BoxOpen);
		}
		foreach (Painting painting in paintings)
		{
			painting.InitPainting();
		}
		LoadData();
		TryCreateCoinRewardGift();
		if (newPainting > -1)
		{
			float cameraHalfWidth = gameCamera.orthographicSize * gameCamera.aspect;
			Vector3 cameraPosition = gameCamera.transform.position;
			cameraPosition.x = Mathf.Clamp(paintings[newPainting].transform.position.x, 0f - roomWidthLeft + cameraHalfWidth, roomWidthRight - cameraHalfWidth);
			gameCamera.transform.position = cameraPosition;
			UnityEngine.Object.Instantiate(prefabFXStars, new Vector3(paintings[newPainting].transform.position.x, 3.4f, 6f), Quaternion.identity);
			newPainting = -1;
			SoundController.instance.PlaySound(Sounds.BoxOpen);
		}
		// When LoadData restored nothing, a starter PinkyHeart egg is created at the camera's x
		// and depth 0, using the next animalId.
		if (babyAnimals.Count == 0 && animals.Count == 0)
		{
			GameObject eggObject = UnityEngine.Object.Instantiate(prefabAnimalBaby, eggPosition, Quaternion.identity, gameParent);
			AnimalData animalData = new AnimalData();
			animalData.Init(AnimalTypes.PinkyHeart, AnimalLifeTypes.Egg);
			PlayerPrefs.SetInt("catNumber", animalId);
			animalData.id = animalId++;
			PlayerPrefs.SetInt("AnimalId", animalId);
			eggObject.GetComponent<AnimalBabyBehaviour>().SetAnimalData(animalData);
		}
		portalController.Init();
	}

	/// <summary>
	/// Creates a coin gift when at least 3600 seconds have passed since the stored exit time and no
	/// coin gift is active. A missing exit time defaults to now, so a first launch gets nothing.
	/// </summary>
	private void TryCreateCoinRewardGift()
	{
		CheckIfGiftExists();
		int time = GetTime();
		int exitTime = PlayerPrefs.GetInt("appExitTime", time);
		if (time - exitTime >= COIN_REWARD_AFTER_TIME && PlayerPrefs.GetInt("CoinGiftActive") != 1)
		{
			CreateGift(GiftboxType.Coins, isCustomPos: false, Vector3.zero);
			PlayerPrefs.SetInt("appExitTime", GetTime());
		}
	}

	/// <summary>
	/// Each call hides popups and raises the fade alpha by twice the frame time, so going from 0 to
	/// 1 takes about half a second. Returns true once the screen is fully covered.
	/// </summary>
	private bool FadeOut()
	{
		if (GlobalMessage.IsActive())
		{
			GlobalMessage.Hide();
		}
		popupsManager.HideAll();
		fade += Time.deltaTime * 2f;
		imgFade.color = new UnityEngine.Color(0f, 0f, 0f, fade);
		if (fade >= 1f)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Does nothing when ads are removed.
	/// </summary>
	public void OpenWatchAdGetCoinsPopUp()
	{
		if (Common.IsAdsRemoved())
		{
			return;
		}
		popupsManager.ShowPopup(Popups.WatchAdGetCoins);
		PrepareSceneForPopup();
	}

	public void PrepareSceneForPopup()
	{
		SoundController.instance.PlaySound(Sounds.ButtonClick);
		// Moving the fade image to the last sibling draws it above the other canvas children.
		imgFade.transform.SetAsLastSibling();
		DeactivateNoDecorateGroup();
	}

	public void OpenWatchAdToSpeedUpPopUp(AnimalBabyBehaviour _egg)
	{
		if (!Common.IsAdsRemoved())
		{
			PopupController popup = popupsManager.ShowPopup(Popups.AdSkipEggHatching);
			PrepareSceneForPopup();
			((PopupSpeedUpAdItem)popup).SetAnimalBaby(_egg);
		}
	}

	public void DeactivateNoDecorateGroup()
	{
		ResetDraggableItems();
		shopController.newItemNotification.Hide();
		gamesManager.gamesNotification.Hide();
	}

	public void ActivateNoDecorateGroup()
	{
		shopController.CanPurchaseNewEgg();
		gamesManager.TryShowNotification();
	}

	/// <summary>
	/// Shows the bottle only while at least one hatched newborn exists.
	/// </summary>
	public void ActivateMilkBottleUI()
	{
		if (newbornsHatched.Count > 0)
		{
			uiMilkBottle.GetComponent<ItemMilkBottle>().ShowWithDelay();
		}
		else
		{
			uiMilkBottle.GetComponent<ItemMilkBottle>().Hide();
		}
	}

	/// <summary>
	/// Reads the baby list through the static instance, so Awake must already have run.
	/// </summary>
	public static void SetBabyCollidersActive(bool _value)
	{
		foreach (AnimalBabyBehaviour babyAnimal in instance.babyAnimals)
		{
			CircleCollider2D componentInChildren = babyAnimal.GetComponentInChildren<CircleCollider2D>();
			if (componentInChildren)
			{
				componentInChildren.enabled = _value;
			}
		}
	}

	/// <summary>
	/// Finds the smallest remaining time among eggs whose timer is showing; the first such egg is
	/// always accepted through the hasEggTimer check. A target already past gives a negative span.
	/// No notification is sent when no timer is showing.
	/// </summary>
	private void AddHatchNotification()
	{
		bool hasEggTimer = false;
		TimeSpan shortestTimeLeft = default;
		int count = newborns.Count;
		for (int i = 0; i < count; i++)
		{
			if (newborns[i].timer.showing)
			{
				TimeSpan timeLeft = newborns[i].timer.targetTime - DateTime.Now;
				if (timeLeft < shortestTimeLeft || !hasEggTimer)
				{
					hasEggTimer = true;
					shortestTimeLeft = timeLeft;
				}
			}
		}
		if (hasEggTimer)
		{
			LocalNotification.SendNotification(shortestTimeLeft, "Fluvsies", "Egg is ready!");
		}
	}

	/// <summary>
	/// Runs every frame. It keeps "LastTime" fresh, pulses the play button on the menu and may
	/// unlock the matching machine. It then handles one of: going back, loading a mini-game,
	/// entering the room, or fading in and reading the back key.
	/// </summary>
	private void Update()
	{
		if (inGame)
		{
			saveTimeTimer -= Time.deltaTime;
			if (saveTimeTimer <= 0f)
			{
				saveTimeTimer = 1f;
				PlayerPrefs.SetString("LastTime", DateTime.Now.ToString(CultureInfo.InvariantCulture));
			}
		}
		else
		{
			transformPlayButton.localScale = Vector3.one * (1f + Mathf.Sin(Time.time * 4f) * 0.1f);
		}
		// Counts enum values 1 through count minus 1 that neither list holds. With at least two
		// adults and some type still missing, the machine gift is created once and the flag is
		// saved.
		int animalTypeCount = Enum.GetNames(typeof(AnimalTypes)).Length - 1;
		int missingTypeCount = 0;
		bool canUnlockMachine;
		for (int i = 0; i < animalTypeCount; i++)
		{
			if (!AnimalExists((AnimalTypes)(i + 1)))
			{
				missingTypeCount++;
			}
		}
		canUnlockMachine = animals.Count >= 2 && missingTypeCount > 0;
		if (!matchingMachineUnlocked && canUnlockMachine)
		{
			matchingMachineUnlocked = true;
			PlayerPrefs.SetInt("MatchingMachineUnlocked", 1);
			CreateGift(GiftboxType.MatchingMachine, true, Vector3.zero);
		}
		animalInteractionCountdown -= Time.deltaTime;
		// The food box shows only while at least one adult exists.
		uiFoodBox.gameObject.SetActive(animals.Count > 0);
		if (goBack)
		{
			if (FadeOut())
			{
                WJUtils.HideAds();
				inGame = false;
				goBack = false;
				gameStarted = false;
				GameStopped();
			}
		}
		else if (playScene > 0)
		{
			if (FadeOut())
			{
                WJUtils.HideAds();
                SoundController.instance.StopSourceSound();
				SceneManager.LoadScene(playScene);
				// The first mini-game load ends tutorial mode and records that in preferences.
				if (PlayerPrefs.GetInt("tutorialMode", 0) == 0)
				{
					tutorialMode = false;
					PlayerPrefs.SetInt("tutorialMode", 1);
				}
			}
		}
		else if (!inGame && gameStarted)
		{
			if (FadeOut())
			{
				inGame = true;
				gameStarted = false;
				GameStarted();
			}
		}
		else
		{
			// Escape, or the Android back key, is handed to WJUtils.CallAction_Void.
			if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyUp(KeyCode.AndroidBack))
			{
				WJUtils.CallAction_Void(16, "");
			}
			// Lowers the fade at the same rate that FadeOut raises it.
			if (fade > 0f)
			{
				fade -= Time.deltaTime * 2f;
			}
			imgFade.color = new UnityEngine.Color(0f, 0f, 0f, fade);
		}
	}

	/// <summary>
	/// Shared by all animals: the first caller after the countdown reaches zero gets true and
	/// restarts it, so later callers get false until it runs out again.
	/// </summary>
	public static bool AnimalsCanInteract()
	{
		if (animalInteractionCountdown <= 0f)
		{
			animalInteractionCountdown = timeBetweenAnimalInteraction;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Checks x only, against the main camera's horizontal half width.
	/// </summary>
	public static bool ObjIsInCameraArea(GameObject obj)
	{
		float cameraHalfWidth = Camera.main.orthographicSize * Camera.main.aspect;
		return obj.transform.position.x >= Camera.main.transform.position.x - cameraHalfWidth && obj.transform.position.x <= Camera.main.transform.position.x + cameraHalfWidth;
	}

	/// <summary>
	/// Returns an (x, z) pair. A ball whose interest timer is running and that lies within 4 units
	/// wins. Otherwise it picks a random point 2 units inside the room walls, with z between -2 and
	/// 1.85.
	/// </summary>
	public static Vector2 newDestinationForAnimal(AnimalBehaviour animal)
	{
		if (instance.ball && instance.ball.interestTimer > 0f && Vector3.Distance(instance.ball.transform.position, animal.transform.position) < 4f)
		{
			return new Vector2(instance.ball.transform.position.x, instance.ball.transform.position.z);
		}
		return new Vector2(UnityEngine.Random.Range(0f - instance.roomWidthLeft + 2f, instance.roomWidthRight - 2f), UnityEngine.Random.Range(-2f, 1.85f));
	}

	/// <summary>
	/// Moves linearly from start to end and adds an arc of the given height on y.
	/// </summary>
	public static Vector3 Parabola(Vector3 start, Vector3 end, float height, float t)
	{
		Vector3 position = Vector3.Lerp(start, end, t);
		return new Vector3(position.x, ParabolaHelper(t, height) + Mathf.Lerp(start.y, end.y, t), position.z);
	}

	/// <summary>
	/// -4h x² + 4h x is 0 at x 0 and 1 and peaks at h when x is 0.5: with h 2 and x 0.5 it gives -2
	/// + 4, which is 2.
	/// </summary>
	private static float ParabolaHelper(float x, float height)
	{
		return (0f - 4f * height) * x * x + 4f * height * x;
	}

	/// <summary>
	/// Handles an animal drop. An adult can go into a free pod of the matching or demasking
	/// machine. A portal hit starts the portal jumper with this animal. Otherwise it tries to equip
	/// a toy or bed, first through Collideable and then through an ITouchable parent.
	/// </summary>
	public static void OnAnimalRelease(AnimalBehaviour animal, TouchInfo _touch)
	{
		if (!animal.CanInteract())
		{
			return;
		}
		// The animal's own collider is off during the point test, so the test finds what lies
		// under the animal rather than the animal itself.
		animal.touchableCollider.enabled = false;
		GameObject collisionObject = GetCollisionObject(animal.gameObject, _touch.pos);
		animal.touchableCollider.enabled = true;
		if (!collisionObject)
		{
			return;
		}
		if (instance.machine && instance.machine.gameObject.activeSelf && collisionObject.CompareTag("MachinePod") && animal.lifeType == AnimalLifeTypes.Adult)
		{
			if (collisionObject.name == "pod1_snap")
			{
				if (!instance.machine.isPod1Ocupied())
				{
					instance.machine.putAnimalInPod1(animal);
				}
			}
			else if (collisionObject.name == "pod2_snap" && !instance.machine.isPod2Ocupied())
			{
				instance.machine.putAnimalInPod2(animal);
			}
		}
		if (instance.demaskingMachine && instance.demaskingMachine.gameObject.activeSelf && collisionObject.CompareTag("MachinePod") && animal.lifeType == AnimalLifeTypes.Adult && collisionObject.name == "pod_snap" && !instance.demaskingMachine.IsPodOcupied())
		{
			instance.demaskingMachine.PutAnimalInPod(animal);
		}
		if (instance.portalController.CheckCollision(collisionObject.name))
		{
			instance.PlayJumperPortal();
			animal.transform.LeanScale(Vector3.zero, 0.3f);
			PlayerDataManager.Instance.SelectedAnimalForJumper = animal.initAs;
		}
		else
		{
			if (TryEquipItemNew(collisionObject.GetComponent<Collideable>(), animal))
			{
				return;
			}
			TryEquipItemOld(collisionObject.GetComponentInParent<ITouchable>(), animal);
		}
	}

	/// <summary>
	/// Returns the toy's own result, or true once a bed takes the animal in its first empty seat.
	/// False sends the drop on to the ITouchable lookup.
	/// </summary>
	private static bool TryEquipItemNew(Collideable _collidable, AnimalBehaviour _animal)
	{
		if (!_collidable)
		{
			return false;
		}
		ToyBase toy = _collidable.toy;
		if (toy)
		{
			return toy.EquipToy(_animal);
		}
		BedBehaviour bed = _collidable.bed;
		if (bed)
		{
			int seatCount = bed.timers.Length;
			for (int i = 0; i < seatCount; i++)
			{
				if (bed.IsSeatEmpty(i))
				{
					_animal.InitBedSeatData(i, true, false);
					bed.BeginEquip(_animal);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Checks both toy and bed, and returns nothing.
	/// </summary>
	private static void TryEquipItemOld(ITouchable _touchable, AnimalBehaviour _animal)
	{
		if (_touchable == null)
		{
			return;
		}
		ToyBase toy = _touchable as ToyBase;
		if (toy)
		{
			toy.EquipToy(_animal);
		}
		BedBehaviour bed = _touchable as BedBehaviour;
		if (bed)
		{
			int seatCount = bed.timers.Length;
			for (int i = 0; i < seatCount; i++)
			{
				if (bed.IsSeatEmpty(i))
				{
					_animal.InitBedSeatData(i, true, false);
					bed.BeginEquip(_animal);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Returns the object of one 2D collider overlapping the point, or null when none does.
	/// </summary>
	public static GameObject GetCollisionObject(GameObject obj, Vector3 pos)
	{
		Collider2D collider2D = Physics2D.OverlapPoint(pos);
		if (collider2D == null)
		{
			return null;
		}
		return collider2D.gameObject;
	}

	/// <summary>
	/// Treats the object's position as screen coordinates, converts it to world space with the game
	/// camera, and tests a box the size of the object's local scale.
	/// </summary>
	public static GameObject GetOverlapBoxObj(GameObject _obj)
	{
		Collider2D collider2D = Physics2D.OverlapBox(instance.gameCamera.ScreenToWorldPoint(_obj.transform.position), _obj.transform.localScale, 0f);
		if (collider2D == null)
		{
			return null;
		}
		return collider2D.gameObject;
	}
}
