/*
 * Runs an endless jumping minigame: each input sends the animal one row up and one column left or
 * right across platforms that GenerateRow builds a few rows ahead into a ring buffer of gridHeight
 * rows. Update drives JumperState: GAMEPLAY animates jumps, resolves landings and moves the
 * camera; FAILED plays the fall and then opens the win, lose or ad popup; WATCH_AD_TO_CONTINUE
 * polls the reward video; EXIT fades out and loads a scene. When the camera passes
 * repositionDistance, positions and row indices are shifted down together, and chunkIndex counts
 * the shifts. On exit, results update PlayerPrefs and PlayerDataManager.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RenbeRex;
using UnityEngine.SceneManagement;
using System;
using Spine.Unity;
using Spine;
using UnityEngine.Rendering;
using CalneNor;

/// <summary>
/// Phases of one run, switched on in Update. A run that ends by reaching the gift also passes
/// through FAILED, with fell false, before WIN.
/// </summary>
public enum JumperState
{
    GAMEPLAY,
    FAILED,
    WIN,
    GAMEOVER,
    EXIT,
    WATCH_AD_TO_CONTINUE
}

public class JumperControllerV2 : MonoBehaviour
{
    [SerializeField] private float gameOverPortalTime = 1.5f;
    [SerializeField] private Button retryBtn;
    [SerializeField] private JumperPresetController presetController = null;
    [SerializeField] private PortalData portalData = null;
    [SerializeField] private GameObject starGiftPrefab = null;
    [SerializeField] private Sprite starGiftIcon = null;
    [SerializeField] private List<SkeletonGraphic> otherAnimalGraphics = null;
    [SerializeField] private GameObject portalGiftPlatformPrefab = null;

    public PopupController watchAdPopUp;
    public PopupController winPopUp;
    public PopupController losePopUp;

    public static JumperControllerV2 instance;

    /// <summary>
    /// Camera target height. It is only raised during GAMEPLAY, to the animal's height plus
    /// jumperCamOffset, and it drops by repositionDistance on each shift.
    /// </summary>
    public float jumperY;

    public GameObject btnLeft;
    public GameObject btnRight;

    public EventSystem uiEventSystem;
    public GraphicRaycaster uiRaycaster;

    public GameObject prefabGameOverPopup;

    public GameObject uiProgress;

    public RectTransform rectProgress;
    public RectTransform rectAnimal;
    public RectTransform rectGiftBox;

    public Transform animal;

    public Camera gameCamera;

    public GameObject canvas;

    public GameObject prefabCoin;
    public GameObject prefabFXCoin;
    public GameObject prefabFXCoins;
    public GameObject prefabFXGiftBox;
    public GameObject prefabFlyingBall;
    public GameObject prefabCheckpoint;

    public float jumperCamOffset = 4f;

    public float metric = 10f;
    public float platformDistance = 10f;

    public Transform[] checkpoints;

    Vector3 vel;

    public Transform canvasTransform;
    public GameObject prefabPopupComplete;

    public float smoothTime;
    public float jumperSmoothTime = 0.25f;

    public Slider sliderProgress;
    public Slider sliderCoins;

    public float firstOffset = 1f;

    float orthoSizeVel;

    int presetIndex;

    public Transform transformSky;
    public MeshRenderer skyRenderer;
    public float skyGradientMultiplier = 0.0001f;
    public float skyHeightMultiplier = 2f;
    public GameObject textStartGame;
    public Image imgFade;
    public Text textScore;

    /// <summary>
    /// Alpha of the black overlay. It starts opaque, falls by 2 per second during GAMEPLAY, and
    /// FadeOut raises it by 1.5 per second.
    /// </summary>
    float fade = 1f;

    public float realJumperY;

    float gravity = -8f;

    bool fell;

    public bool goBack;
    public bool retry;

    public GameObject backButton;

    public CoinsBar coinsBar;

    public float repositionDistance;

    public AudioClip clipCoin;
    public AudioClip clipGift;
    public AudioClip[] clipJump;

    public bool started;

    float fallVelocity;
    public bool checkpointReached;

    public int jumperLevel;
    public int[] levelDistances;
    public int coinsCollected;

    public List<Transform> transformsToReposition;
    /// <summary>
    /// Number of downward shifts so far. Adding chunkIndex * repositionDistance to a current y
    /// gives the unshifted height that the sky gradient and the marker labels use.
    /// </summary>
    public int chunkIndex;

    public bool giftCollected;

    public JumperPlatformV2 currentPlatform;
    /// <summary>
    /// Column and row the animal is on or jumping toward. Column 3 sits at x = 0. The row drops by
    /// gridHeight on each shift, so it can be negative until the animal climbs again.
    /// </summary>
    public int animalX = 3;
    public int animalY;

    public int gridWidth = 7;
    public int gridHeight = 5;
    /// <summary>
    /// Ring buffer of gridHeight rows by gridWidth columns. A null slot means no platform, and
    /// landing on one fails the run.
    /// </summary>
    public Transform[][] gridPlatforms;
    /// <summary>
    /// gridIndex is the row the next GenerateRow builds, in shifted coordinates. gridTotalIndex
    /// counts every row built in the run and never goes back, so it drives the score, the edge
    /// widening and the gift row.
    /// </summary>
    public int gridIndex = 0;
    public int gridTotalIndex = 0;

    public float platformWidth = 3f;
    public float platformSpacing = 6f;

    private float jumpTime;
    public bool jumping;
    public float jumpSpeed = 2f;
    public float jumpHeight = 1f;

    /// <summary>
    /// Column of the guaranteed path in the next row. It moves one column per row, so each path
    /// platform sits diagonally next to the previous one.
    /// </summary>
    public int pathX = 3;
    private Vector3 jumpStart;
    private Vector3 jumpEnd;

    public bool falling;

    /// <summary>
    /// gridTotalIndex value of the gift row. While it is 0 the run has no gift and no cut-off.
    /// Otherwise no platforms are built after that row.
    /// </summary>
    int checkpointIndex;
    private float gameOverTime = 1f;
    public float fallSpeed = 1f;

    public SkeletonAnimation skelAnim;
    /// <summary>
    /// Jump pressed during the second half of a jump: 1 means right, -1 means left and 0 means
    /// none. It is consumed on the first frame after landing.
    /// </summary>
    int queuedInput;
    private float gameOverTimer;
    private bool isGameOverComplete;
    /// <summary>
    /// Key passed to the reward video and later compared with CalneNor's current key, to tell that
    /// the reward was granted.
    /// </summary>
    private string getFreeKey = "purchase_live_Jumper";
    private bool showingAd;

    public JumperState jumperState;

    public const string HelmetSkinName = "helmet";
    public const string SpaceFallAnimation = "SpaceUmbrellafull";
    public const string FallAnimation = "Ubrellafull";

    private void Awake()
    {
        showingAd = false;
        instance = this;
        // The overlay starts fully black, so the first GAMEPLAY frames fade the scene in.
        imgFade.color = Color.black;
    }

    public void AddCoin()
    {
        coinsBar.AddCoins(1, animal.position);
    }

    /// <summary>
    /// Asks for the current scene to be reloaded: the EXIT state fades out, and ToMainRoom reads
    /// retry to choose the scene. The call is ignored once the run is already exiting.
    /// </summary>
    public void Restart()
    {
        if (jumperState == JumperState.EXIT)
        {
            return;
        }

        retry = true;
        jumperState = JumperState.EXIT;
    }

    /// <summary>
    /// Leaves for the main Game scene through the same EXIT fade. goBack also stops touch input,
    /// and UpdatePortalLevel counts it as a loss. The main music track comes back only when the
    /// Music preference is on (default 1).
    /// </summary>
    public void Back()
    {
        if (jumperState == JumperState.EXIT)
        {
            return;
        }

        goBack = true;
        SoundController.instance.PlaySound(Sounds.ButtonClick);
        if (PlayerPrefs.GetInt("Music", 1) == 1)
        {
            MusicController.instance.ActivateMainTrack();
        }
        jumperState = JumperState.EXIT;
    }

    /// <summary>
    /// Raises the overlay alpha by 1.5 per second and returns true once it reaches 1. From clear to
    /// black takes about two thirds of a second. Any global message is hidden first so it does not
    /// stay above the fade.
    /// </summary>
    bool FadeOut()
    {
        if (GlobalMessage.IsActive())
        {
            GlobalMessage.Hide();
        }

        fade += Time.deltaTime * 1.5f;

        imgFade.color = new Color(0, 0, 0, fade);

        if (fade >= 1f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Turns a column into world x, centred on column 3. With platformWidth 3, column 0 gives -9
    /// and column 6 gives 9.
    /// </summary>
    float GridX(int x)
    {
        return (x - 3) * platformWidth;
    }

    /// <summary>
    /// Builds one row at gridIndex, reusing the buffer slot of the row gridHeight below. A platform
    /// can appear only where the previous row has one diagonally adjacent. The path column always
    /// gets a platform before the gift cut-off; any other eligible column gets one three times in
    /// four. Afterwards pathX takes a random step and both counters advance.
    /// </summary>
    void GenerateRow()
    {
        // Maps a possibly negative gridIndex into the buffer. For example, gridHeight 5 and
        // gridIndex -2 give slot 3.
        int actualHeightIndex = gridIndex;

        if (actualHeightIndex < 0)
        {
            actualHeightIndex += gridHeight;
        }

        int currentIndex = actualHeightIndex % gridHeight;

        int previousRow = currentIndex - 1;

        if (previousRow < 0)
        {
            previousRow += gridHeight;
        }

        // For the first 50 rows the two outer columns stay empty; after that the full width is
        // used.
        int edgeIndex = gridTotalIndex >= 50 ? 0 : 1;

        for (int x = edgeIndex; x < gridWidth - edgeIndex; x++)
        {
            // Until the buffer has filled once, its slots hold nothing to destroy.
            if (gridTotalIndex >= gridHeight)
            {
                if (gridPlatforms[currentIndex][x] != null)
                {
                    Destroy(gridPlatforms[currentIndex][x].gameObject);
                }
            }

            gridPlatforms[currentIndex][x] = null;

            if (checkpointIndex > 0 && gridTotalIndex > checkpointIndex)
            {
                break;
            }

            // The previous row is empty on the very first row (gridTotalIndex 1). There, columns 2
            // and 4 are allowed instead, which matches the first step Start gives pathX from its
            // default 3.
            if ((x < gridWidth - 1 && gridPlatforms[previousRow][x + 1] != null) || (x > 0 && gridPlatforms[previousRow][x - 1] != null) || ((x == 2 || x == 4) && gridTotalIndex == 1))
            {
                bool isGiftRow = checkpointIndex > 0 && gridTotalIndex == checkpointIndex;
                // Picks the prefab. The gift row uses prefab 0. The path column uses 0, or, with
                // chance 1/4, a random index from 0 to Count-2. Other columns use 1 to Count-1.
                // The result is then capped at JumperPlatforms, so with JumperPlatforms 1 every
                // platform is prefab 0 or 1.
                int randomIndex = isGiftRow ? 0 : (x == pathX ? (UnityEngine.Random.Range(0, 4) == 0 ? UnityEngine.Random.Range(0, presetController.PlatformPrefabs.Count - 1) : 0) : UnityEngine.Random.Range(1, presetController.PlatformPrefabs.Count));
                randomIndex = Mathf.Min(PlayerDataManager.Instance.JumperPlatforms, randomIndex);

                // In the gift row only the path column gets a platform.
                if (!isGiftRow || x == pathX)
                {
                    if (x == pathX || UnityEngine.Random.Range(0, 4) != 0)
                    {
                        // Row n sits at n * platformSpacing + firstOffset, the same formula that
                        // jumpEnd uses with animalY.
                        float y = ((gridIndex)) * platformSpacing + firstOffset;
                        // In the Portal preset the gift row uses the portal gift platform instead
                        // of a preset prefab.
                        gridPlatforms[currentIndex][x] = GameObject.Instantiate(isGiftRow && presetController.PresetType == JumperPresetTypes.Portal ? portalGiftPlatformPrefab : presetController.PlatformPrefabs[randomIndex], new Vector3(GridX(x), y, 0), Quaternion.identity).transform;

                        JumperPlatformV2 thisJp = gridPlatforms[currentIndex][x].GetComponent<JumperPlatformV2>();
                        if (x == pathX)
                        {
                            // isCorrectPath marks the platforms that PartialRestart may put the
                            // animal back on.
                            thisJp.isCorrectPath = true;
                        }

                        if (isGiftRow && x == pathX)
                        {
                            // The gift is a separate object stored on the platform. A star
                            // replaces the preset gift while the portal is in SpawnStar.
                            thisJp.gift = GameObject.Instantiate(PlayerDataManager.Instance.PortalState == PortalStates.SpawnStar ? starGiftPrefab : presetController.GiftPrefab, new Vector3(GridX(x), y + 0.5f, 0.01f), Quaternion.identity);
                        }
                        else
                        {
                            // Platforms built from prefab index 3 never carry a coin.
                            if (randomIndex != 3)
                            {
                                // The coin chance shrinks as the level rises. For example,
                                // jumperLevel 2 with 5 levelDistances gives 0.25 * (1 - 0.4 * 0.7)
                                // = 0.18.
                                float coinChance = 0.25f;
                                coinChance *= (1f - ((float)jumperLevel / levelDistances.Length) * 0.7f);

                                if (UnityEngine.Random.value < coinChance)
                                {
                                    thisJp.coin = GameObject.Instantiate(prefabCoin, new Vector3(GridX(x), y + 0.5f, 0.01f), Quaternion.identity);
                                }
                            }
                        }
                    }
                }
            }
        }

        // Random walk inside [edgeIndex, gridWidth-1-edgeIndex]. Interior values step either way,
        // the left bound steps right, and anything else steps left. With width 7 and edge 1, pathX
        // 5 becomes 4.
        if (pathX > edgeIndex && pathX < gridWidth - 1 - edgeIndex)
        {
            pathX += UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1;
        }
        else if (pathX == edgeIndex)
        {
            pathX++;
        }
        else
        {
            pathX--;
        }

        gridIndex++;
        gridTotalIndex++;

        // Unlocks one more platform prefab when the score (gridTotalIndex - 7) reaches 20, 45 and
        // 70. Each check needs an exact match and the score rises one per row, so a single run can
        // pass all three thresholds.
        if (PlayerDataManager.Instance.JumperPlatforms == 0)
        {
            if (gridTotalIndex - 7 == 20)
            {
                PlayerDataManager.Instance.JumperPlatforms++;
            }
        }
        else if (PlayerDataManager.Instance.JumperPlatforms == 1)
        {
            if (gridTotalIndex - 7 == 45)
            {
                PlayerDataManager.Instance.JumperPlatforms++;
            }
        }
        else if (PlayerDataManager.Instance.JumperPlatforms == 2)
        {
            if (gridTotalIndex - 7 == 70)
            {
                PlayerDataManager.Instance.JumperPlatforms++;
            }
        }
    }

    /// <summary>
    /// Sets up a run: applies skins and the preset, decides whether a progress bar and a gift
    /// exist, places the two distance markers, allocates the grid and builds the first rows.
    /// </summary>
    private void Start()
    {
        UpdateAssets();

        // Retry is hidden in Portal runs unless the portal is handing out coins.
        retryBtn.gameObject.SetActive(presetController.PresetType != JumperPresetTypes.Portal || PlayerDataManager.Instance.PortalState == PortalStates.SpawnCoins);
        jumperState = JumperState.GAMEPLAY;
        MusicController.instance?.PlayJumperSoundtrack();
        checkpoints = new Transform[2];

        // The markers start 50 units apart at the left edge of the view. Their labels are height
        // times metric (10 by default), and Update relabels them the same way from chunkIndex.
        checkpoints[0] = GameObject.Instantiate(prefabCheckpoint, new Vector3(-gameCamera.orthographicSize * gameCamera.aspect, 50f, 5f), Quaternion.identity).transform;
        checkpoints[1] = GameObject.Instantiate(prefabCheckpoint, new Vector3(-gameCamera.orthographicSize * gameCamera.aspect, 100f, 5f), Quaternion.identity).transform;

        checkpoints[0].gameObject.SetActive(false);
        checkpoints[1].gameObject.SetActive(false);

        checkpoints[0].GetChild(0).GetComponent<TextMesh>().text = "500m";
        checkpoints[1].GetChild(0).GetComponent<TextMesh>().text = "1000m";

        coinsBar.value = PlayerPrefs.GetInt("Coins", 0);
        coinsBar.text.text = coinsBar.value.ToString();

        jumperLevel = PlayerDataManager.Instance.GetCurrentPresetJumperLevel(presetController.PresetType);

        // Top levels and Portal coin runs have no goal. The progress UI is hidden and
        // checkpointIndex stays 0, which GenerateRow treats as an endless run.
        if (jumperLevel >= World.toyCount - 2 || (presetController.PresetType == JumperPresetTypes.Portal && PlayerDataManager.Instance.PortalState == PortalStates.SpawnCoins))
        {
            uiProgress.SetActive(false);
            rectGiftBox.gameObject.SetActive(false);
        }
        else
        {
            // The gift box sits on the bar at the checkpoint's share of the longest distance. For
            // example, 40 of 80 on a 600-high bar with a 60-high box gives 270, plus 45 while the
            // portal is in SpawnEgg.
            checkpointIndex = levelDistances[jumperLevel];
            float offset = PlayerDataManager.Instance.PortalState == PortalStates.SpawnEgg ? 45f : 0f;
            rectGiftBox.anchoredPosition = new Vector2(0, checkpointIndex / (float)levelDistances[levelDistances.Length - 1] * (rectProgress.sizeDelta.y - rectGiftBox.sizeDelta.y) + offset);
        }

        gridPlatforms = new Transform[gridHeight][];

        for (int i = 0; i < gridHeight; i++)
        {
            gridPlatforms[i] = new Transform[gridWidth];
        }

        // Row 1 becomes the first built row, so the first-row rule in GenerateRow applies and the
        // animal's first jump from row 0 lands on a built row.
        gridTotalIndex++;
        gridIndex++;

        // Moves the path from the centre to column 2 or 4, the two columns that GenerateRow allows
        // on the first row.
        pathX += UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1;

        // Builds gridHeight - 4 rows ahead (one row with the default 5). Every jump builds one
        // more, so this lead is kept.
        for (int i = 0; i < gridHeight - 4; i++)
        {
            GenerateRow();
        }
        isGameOverComplete = false;
        gameOverTimer = 0;
    }

    /// <summary>
    /// Stretches the sky quad to fill the orthographic view. It samples the preset gradient at the
    /// camera's unshifted height minus and plus half the view height times skyHeightMultiplier, so
    /// the colours keep changing across shifts.
    /// </summary>
    private void LateUpdate()
    {
        float height = 2f * gameCamera.orthographicSize;
        float width = height * gameCamera.aspect;
        transformSky.localScale = new Vector3(width, height, 1f);
        skyRenderer.material.SetColor("_TopColor", presetController.SkyGradient.Evaluate((gameCamera.transform.position.y + chunkIndex * repositionDistance - (height / 2f * skyHeightMultiplier)) * skyGradientMultiplier));
        skyRenderer.material.SetColor("_BottomColor", presetController.SkyGradient.Evaluate((gameCamera.transform.position.y + chunkIndex * repositionDistance + (height / 2f * skyHeightMultiplier)) * skyGradientMultiplier));
    }

    /// <summary>
    /// When the camera target passes repositionDistance, everything moves down by that distance:
    /// the camera, the animal, both jump endpoints, every grid platform, transformsToReposition and
    /// the markers. Moving jumpStart and jumpEnd as well lets a jump in flight continue without a
    /// visible skip. At most one shift happens per frame.
    /// </summary>
    private void RepositionUpdate()
    {
        if (jumperY >= repositionDistance)
        {
            jumperY -= repositionDistance;
            gameCamera.transform.position += Vector3.down * (repositionDistance);
            animal.position += Vector3.down * (repositionDistance);
            jumpStart += Vector3.down * (repositionDistance);
            jumpEnd += Vector3.down * (repositionDistance);

            for (int y = 0; y < gridHeight; y++)
            {
                for (int x = 0; x < gridWidth; x++)
                {
                    if (gridPlatforms[y][x] != null)
                    {
                        gridPlatforms[y][x].position += Vector3.down * repositionDistance;
                    }
                }
            }

            // Row indices move with the positions. Rows are placed at index * platformSpacing, so
            // the two stay aligned only while repositionDistance equals gridHeight *
            // platformSpacing.
            animalY -= gridHeight;
            gridIndex -= gridHeight;

            int objectCount = transformsToReposition.Count;

            for (int i = 0; i < objectCount; i++)
            {
                transformsToReposition[i].position += Vector3.down * repositionDistance;
            }

            checkpoints[0].position += Vector3.down * repositionDistance;
            checkpoints[1].position += Vector3.down * repositionDistance;

            chunkIndex++;
        }
    }

    /// <summary>
    /// Applies a skin, adding the helmet skin in the Portal preset. Resetting slots to the setup
    /// pose, rebuilding the cache and updating the state by zero seconds make the new attachments
    /// show on the next draw.
    /// </summary>
    private void SetSkin(Skeleton _skeleton, AnimationState _animationState, Skin _newSkin)
    {
        if (presetController.PresetType == JumperPresetTypes.Portal)
        {
            _newSkin.AddSkin(_skeleton.Data.FindSkin(HelmetSkinName));
        }

        _skeleton.SetSkin(_newSkin);
        _animationState.Apply(_skeleton);
        _skeleton.SetSlotsToSetupPose();
        _skeleton.UpdateCache();
        _animationState.Update(0);
    }

    /// <summary>
    /// Gives the jumper and every extra UI skeleton a copy of the skin named after the chosen
    /// animal, and all of them share one newSkin instance. Hamster keeps the default skin. The
    /// method then initialises the preset and, in SpawnStar, swaps in the star gift icon.
    /// </summary>
    private void UpdateAssets()
    {
        AnimalTypes animalType = PlayerDataManager.Instance.SelectedAnimalForJumper;

        if (animalType != AnimalTypes.Hamster)
        {
            Skin currentSkin = skelAnim.skeleton.Data.FindSkin(animalType.ToString());

            Skin newSkin = new Skin("jumperSkin");
            newSkin.CopySkin(currentSkin);

            SetSkin(skelAnim.skeleton, skelAnim.AnimationState, newSkin);
            foreach (SkeletonGraphic skeletonGraphic in otherAnimalGraphics)
            {
                // UI skeletons that are not built yet are initialised first, so Skeleton and
                // AnimationState exist before the skin is set.
                if (skeletonGraphic.Skeleton == null)
                {
                    skeletonGraphic.Initialize(false);
                }

                SetSkin(skeletonGraphic.Skeleton, skeletonGraphic.AnimationState, newSkin);
            }
        }

        presetController.Init();

        if (PlayerDataManager.Instance.PortalState == PortalStates.SpawnStar)
        {
            presetController.SetGiftIcon(starGiftIcon);
        }
    }

    /// <summary>
    /// Ends play: hides the jump and back buttons and switches to FAILED, where Update shows the
    /// result after GetGameOverTime. With _isFalling, the fall animation and sound start and fell
    /// becomes true, which later selects the lose path. TakeGift passes false, so the same route
    /// leads to the win popup. Calls made while already FAILED are ignored.
    /// </summary>
    public void Failed(bool _isFalling = true)
    {
        if (jumperState == JumperState.FAILED)
        {
            return;
        }

        SetJumpButtonStatus(false);
        backButton.SetActive(false);

        if (_isFalling)
        {
            fell = true;
            skelAnim.AnimationState.SetAnimation(0, presetController.PresetType == JumperPresetTypes.Portal ? SpaceFallAnimation : FallAnimation, true);
            SoundController.instance.PlaySound(Sounds.JumperFallDown);
        }

        jumperState = JumperState.FAILED;
    }

    [ContextMenu("Complete Level")]
    public void DebugEndLevel()
    {
        TakeGift();
    }

    /// <summary>
    /// Records the gift, hides the gift box on the bar, plays the box effect and ends the run as a
    /// win through Failed(false).
    /// </summary>
    public void TakeGift()
    {
        AddGift();
        rectGiftBox.gameObject.SetActive(false);
        SoundController.instance.PlaySound(Sounds.BoxOpen);

        Instantiate(prefabFXGiftBox, animal.transform.position, Quaternion.identity);
        Failed(false);
    }

    private void SetJumpButtonStatus(bool _status)
    {
        btnLeft.SetActive(_status);
        btnRight.SetActive(_status);
    }

    /// <summary>
    /// Records the reward by portal state. A star taken in SpawnStar is flagged and moves the
    /// portal to SpawnCoins. In the Portal preset, SpawnEgg moves to SpawnStar and SpawnCoins
    /// records nothing. Every other case appends a toy gift to the JSON GiftList, advances
    /// ToyGiftIndex and MinigameLevel, and sets giftCollected.
    /// </summary>
    private void AddGift()
    {
        if (PlayerDataManager.Instance.PortalState == PortalStates.SpawnStar)
        {
            PlayerDataManager.Instance.CollectedJumperPortalStar = true;
            PlayerDataManager.Instance.PortalState = PortalStates.SpawnCoins;
            return;
        }
        else if (presetController.PresetType == JumperPresetTypes.Portal)
        {
            switch (PlayerDataManager.Instance.PortalState)
            {
                case PortalStates.SpawnEgg:
                    PlayerDataManager.Instance.PortalState = PortalStates.SpawnStar;
                    return;
                case PortalStates.SpawnCoins:
                    return;
            }
        }

        GiftList giftList = PlayerDataManager.Instance.GetFromJson<GiftList>("GiftList");
        GiftData giftDataNew = new GiftData(0, 0, 1, 0, (byte)PlayerPrefs.GetInt("ToyGiftIndex", 0));
        giftList.list.Add(giftDataNew);
        PlayerDataManager.Instance.SetAsJson<GiftList>("GiftList", giftList);

        PlayerPrefs.SetInt("ToyGiftIndex", PlayerPrefs.GetInt("ToyGiftIndex", 0) + 1);
        PlayerDataManager.Instance.MinigameLevel++;
        giftCollected = true;
    }

    /// <summary>
    /// Opens the continue-by-ad popup unless ads are removed or a Portal run is in SpawnEgg. The
    /// return value tells ShowGameOverUI whether to fall back to the lose popup.
    /// </summary>
    public bool ShowWatchAddPopUp()
    {
        bool _adShown = false;
        if (!Common.IsAdsRemoved()
            && (presetController.PresetType != JumperPresetTypes.Portal || PlayerDataManager.Instance.PortalState != PortalStates.SpawnEgg))
        {
            watchAdPopUp.gameObject.SetActive(true);
            _adShown = true;
        }
        return _adShown;
    }

    /// <summary>
    /// Declining the ad ends the run with the lose popup.
    /// </summary>
    public void UserHideWatchAddPopUp()
    {
        HideWatchAddPopUp();
        GameLost();
    }

    public void HideWatchAddPopUp()
    {
        watchAdPopUp.gameObject.SetActive(false);
    }

    /// <summary>
    /// Test channels resume at once. Otherwise a ready reward video plays and the state waits in
    /// WATCH_AD_TO_CONTINUE for its result. With no video ready, only a global message appears and
    /// the popup stays open.
    /// </summary>
    public void ShowAd()
    {
        if (Common.CHANNEL_TEST)
        {
            PartialRestart();
        }
        else if (Common.IsGetFreeRewardVideoReady())
        {
            WJUtils.PlayGetFreeRewardVideo(getFreeKey, true);
            jumperState = JumperState.WATCH_AD_TO_CONTINUE;
        }
        else
        {
            GlobalMessage.Show(null);
        }
    }

    /// <summary>
    /// Resumes after an ad. It puts the animal at the last jump target and searches its row, in
    /// column order, for a platform that is not fake, broken or collapsing, is active, and is on
    /// the path. When one is found the animal jumps onto it from below. Otherwise it moves one row
    /// up, shifting the scene if that reaches gridHeight, builds a row to keep the lead, and tries
    /// again.
    /// </summary>
    public void PartialRestart()
    {
        HideWatchAddPopUp();
        animal.position = jumpEnd;

        JumperPlatformV2 jp = null;

        // Counts empty slots too, so it equals the column of the platform that is found.
        int currentGridIndex = 0;
        int gridAnimalY = animalY;

        if (gridAnimalY < 0)
        {
            gridAnimalY += gridHeight;
        }

        print("gridPlatforms.length " + gridPlatforms.Length + " ay " + gridAnimalY + " animalY " + animalY);
        foreach (Transform transform in gridPlatforms[gridAnimalY])
        {
            if (transform != null)
            {
                jp = transform.GetComponent<JumperPlatformV2>();
                if (!jp.isFake && !jp.isBroken && !jp.isCollapsing && jp.isActiveAndEnabled && jp.isCorrectPath)
                {
                    ResetToPlatform(jp, currentGridIndex);
                    return;
                }
                else
                {
                    jp = null;
                }
            }
            currentGridIndex++;
        }

        if (jp == null)
        {
            animalY++;

            // This is the same shift as in RepositionUpdate, but driven by the row index, and it
            // skips null entries in transformsToReposition.
            if (animalY == gridHeight)
            {
                jumperY -= repositionDistance;
                gameCamera.transform.position += Vector3.down * (repositionDistance);
                animal.position += Vector3.down * (repositionDistance);
                jumpStart += Vector3.down * (repositionDistance);
                jumpEnd += Vector3.down * (repositionDistance);

                for (int y = 0; y < gridHeight; y++)
                {
                    for (int x = 0; x < gridWidth; x++)
                    {
                        if (gridPlatforms[y][x] != null)
                        {
                            gridPlatforms[y][x].position += Vector3.down * repositionDistance;
                        }
                    }
                }

                animalY -= gridHeight;
                gridIndex -= gridHeight;

                int objectCount = transformsToReposition.Count;

                for (int i = 0; i < objectCount; i++)
                {
                    if (transformsToReposition[i] != null)
                    {
                        transformsToReposition[i].position += Vector3.down * repositionDistance;
                    }
                }

                checkpoints[0].position += Vector3.down * repositionDistance;
                checkpoints[1].position += Vector3.down * repositionDistance;

                chunkIndex++;
            }

            GenerateRow();
            PartialRestart();
        }
    }

    /// <summary>
    /// Puts the run back into GAMEPLAY and clears the failure flags, the timers and any queued
    /// input. It then starts a jump from 3 units below the animal to the chosen platform, so the
    /// animal rises onto it, and the landing code in Update handles the platform.
    /// </summary>
    private void ResetToPlatform(JumperPlatformV2 _jp, int _jpIndex)
    {
        currentPlatform = _jp;
        jumpTime = 0;
        falling = false;
        fell = false;
        backButton.SetActive(true);
        isGameOverComplete = false;
        gameOverTimer = 0;
        jumperState = JumperState.GAMEPLAY;
        SetJumpButtonStatus(true);
        animalX = _jpIndex;
        print("_jpIndex " + _jpIndex + " actual index " + pathX);
        jumping = true;
        jumpStart = animal.position - new Vector3(0, 3, 0);
        jumpEnd = new Vector3(GridX(animalX), (animalY) * platformSpacing + firstOffset, 0);
        skelAnim.AnimationState.SetAnimation(0, "InTheAir", true);
        queuedInput = 0;
    }

    private void Update()
    {
        // Runs in every state before the switch. EXIT returns early, so the key check at the end
        // runs only in the other states.
        RepositionUpdate();

        switch (jumperState)
        {
            case JumperState.GAMEPLAY:

                // Moves the progress marker toward score / longest distance along the bar, capped
                // at the bar height, at 100 units per second.
                rectAnimal.anchoredPosition = new Vector2(0, Mathf.MoveTowards(rectAnimal.anchoredPosition.y, Mathf.Min(rectProgress.sizeDelta.y, (float)(gridTotalIndex - 7) / levelDistances[levelDistances.Length - 1] * (rectProgress.sizeDelta.y - rectGiftBox.sizeDelta.y)), Time.deltaTime * 100f));
                for (int i = 0; i < 2; i++)
                {
                    // A marker that drops below y 0 after shifts moves up two chunks and is
                    // relabelled. For example, repositionDistance 50, metric 10 and chunkIndex 1
                    // give 1000m.
                    if (checkpoints[i].position.y < 0f)
                    {
                        checkpoints[i].position += Vector3.up * repositionDistance * 2f;
                        checkpoints[i].GetChild(0).GetComponent<TextMesh>().text = Mathf.RoundToInt((chunkIndex + 1) * repositionDistance * metric) + "m";
                    }
                }

                if (!started && Input.GetMouseButtonDown(0))
                {
                    started = true;
                    textStartGame.SetActive(false);
                }

                bool goLeft = false;
                bool goRight = false;

                if (jumping)
                {
                    // jumpTime goes from 0 to 1 over 1 / jumpSpeed seconds (0.5 s by default) and
                    // drives World.Parabola between jumpStart and jumpEnd.
                    jumpTime += Time.deltaTime * jumpSpeed;
                    Vector3 previousPosition = animal.position;
                    animal.position = World.Parabola(jumpStart, jumpEnd, jumpHeight, jumpTime);

                    // On the first frame the animal moves downward, the Squat animation plays,
                    // once per jump.
                    if (!falling && (animal.position - previousPosition).y < 0)
                    {
                        skelAnim.AnimationState.SetAnimation(0, "Squat", false);
                        falling = true;
                    }

                    // On landing, the animal snaps to the target and the platform is looked up in
                    // the buffer, with a negative animalY mapped into range.
                    if (jumpTime >= 1)
                    {
                        jumping = false;
                        jumpTime = 0;
                        animal.position = jumpEnd;
                        int gridAnimalY = animalY;

                        if (gridAnimalY < 0)
                        {
                            gridAnimalY += gridHeight;
                        }

                        if (gridPlatforms[gridAnimalY][animalX] == null)
                        {
                            Failed(true);
                            // Keeps the last frame's vertical speed, so the FAILED fall continues
                            // the jump's motion.
                            fallVelocity = (animal.position - previousPosition).y / Time.deltaTime;
                        }
                        else
                        {
                            JumperPlatformV2 jp = gridPlatforms[gridAnimalY][animalX].GetComponent<JumperPlatformV2>();

                            // The gift and the coin are taken before the fake check, so a fake
                            // platform still pays them out.
                            if (jp.gift != null)
                            {
                                Destroy(jp.gift);
                                TakeGift();
                                SoundController.instance.PlaySound(Sounds.AnimalYaaYY);
                                SoundController.instance.PlaySound(clipGift);
                            }

                            if (jp.coin != null)
                            {
                                Destroy(jp.coin);
                                AddCoin();
                                coinsCollected++;
                                SoundController.instance.PlaySound(Sounds.CoinPickUp);
                            }

                            if (jp.isFake)
                            {
                                Destroy(jp.gameObject);
                                Failed(true);
                                return;
                            }
                            currentPlatform = jp;
                            // Marks the platform as occupied; GoLeft and GoRight clear this mark
                            // on the next jump.
                            jp.hasAnimal = true;
                            skelAnim.AnimationState.SetAnimation(0, "Idle", true);
                            falling = false;
                        }
                    }
                }
                else if (queuedInput != 0)
                {
                    if (queuedInput > 0)
                    {
                        GoRight();
                    }
                    else
                    {
                        GoLeft();
                    }
                    queuedInput = 0;
                }

                // Touch input is ignored once the player is leaving. The top UI hit decides:
                // buttons tagged Right or Left jump that way and stay enlarged while held. A touch
                // anywhere else jumps toward the side of the animal's column it falls on. Only
                // touches in the Began phase jump.
                if (!goBack)
                {
                    foreach (Touch touch in Input.touches)
                    {
                        Vector3 worldTouchPos = gameCamera.ScreenToWorldPoint(touch.position);

                        PointerEventData pointerData = new PointerEventData(uiEventSystem);
                        pointerData.position = touch.position;
                        List<RaycastResult> raycastResults = new List<RaycastResult>();
                        uiRaycaster.Raycast(pointerData, raycastResults);

                        if (raycastResults.Count > 0)
                        {
                            if (raycastResults[0].gameObject.CompareTag("Right"))
                            {
                                goRight = true;

                                if (touch.phase == TouchPhase.Began)
                                {
                                    GoRight();
                                }

                                continue;
                            }
                            else if (raycastResults[0].gameObject.CompareTag("Left"))
                            {
                                goLeft = true;

                                if (touch.phase == TouchPhase.Began)
                                {
                                    GoLeft();
                                }

                                continue;
                            }
                        }

                        // Compares with the animal's column rather than its animated x. The camera
                        // is orthographic, so the depth of the converted point does not change x.
                        if (worldTouchPos.x > GridX(animalX))
                        {
                            if (touch.phase == TouchPhase.Began)
                            {
                                GoRight();
                            }
                        }
                        else
                        {
                            if (touch.phase == TouchPhase.Began)
                            {
                                GoLeft();
                            }
                        }
                    }
                }

                btnLeft.transform.localScale = Vector3.one * (goLeft ? 1.25f : 1f);
                btnRight.transform.localScale = Vector3.one * (goRight ? 1.25f : 1f);

                // The score is rows built minus 7, the same value CreateRewardData saves.
                textScore.text = (gridTotalIndex - 7).ToString();

                if (fade > 0)
                {
                    fade -= Time.deltaTime * 2;
                }

                imgFade.color = new Color(0, 0, 0, fade);

                // jumperY only rises here, so the camera follows climbs but not drops.
                float cameraY = animal.position.y + jumperCamOffset;
                if (cameraY > jumperY)
                {
                    jumperY = cameraY;
                }

                Vector3 targetPosition = animal.position;

                targetPosition.x = 0;
                targetPosition.z = -6f;
                targetPosition.y = jumperY;

                // The camera stays centred on x 0 at z -6 and eases toward jumperY over
                // smoothTime.
                gameCamera.transform.position = Vector3.SmoothDamp(gameCamera.transform.position, targetPosition, ref vel, smoothTime);
                break;

            case JumperState.FAILED:
                // Free fall with gravity -8, scaled by fallSpeed, which stops once the animal is
                // below y -25. A win (fell false) skips it.
                if (fell && animal.position.y > -25f)
                {
                    fallVelocity += gravity * Time.deltaTime;

                    animal.position += Vector3.up * (fallVelocity) * Time.deltaTime * fallSpeed;
                }

                gameOverTimer += Time.deltaTime;

                // isGameOverComplete limits ShowGameOverUI to one call per failure;
                // ResetToPlatform clears it for the next one.
                if (gameOverTimer > GetGameOverTime() && !isGameOverComplete)
                {
                    ShowGameOverUI();
                }
                break;
            case JumperState.WATCH_AD_TO_CONTINUE:
                // Polls the shared CalneNor key each frame. Our key means the reward was granted,
                // getFreeFailed means the ad did not complete, and any other value keeps waiting.
                // Clearing the key stops the same result from being handled twice.
                bool gotAdReward = CalneNor.CalneNor.instance.currentGetFreeKey == getFreeKey;
                bool wasAdSkip = CalneNor.CalneNor.instance.currentGetFreeKey == CalneNor.CalneNor.instance.getFreeFailed;

                void finalize() { CalneNor.CalneNor.instance.currentGetFreeKey = ""; }

                if (gotAdReward)
                {
                    PartialRestart();
                    WJUtils.SetGetFreeUnlocked(getFreeKey, false);
                    finalize();
                }
                else if (wasAdSkip)
                {
                    finalize();
                    UserHideWatchAddPopUp();
                }
                break;
            case JumperState.EXIT:

                // Keeps fading each frame and loads the next scene once the screen is black. It
                // returns so no other input is handled while leaving.
                if (FadeOut())
                {
                    ToMainRoom();
                }
                return;
        }

        // The Escape or Menu key acts like Back, without the click sound.
        if ((Input.GetKeyDown(KeyCode.Escape)) || (Input.GetKeyUp(KeyCode.Menu)))
        {
            if (jumperState == JumperState.EXIT)
            {
                return;
            }

            goBack = true;
            if (PlayerPrefs.GetInt("Music", 1) == 1)
            {
                MusicController.instance.ActivateMainTrack();
            }
            jumperState = JumperState.EXIT;
        }
    }

    /// <summary>
    /// Saves the portal results first, then reloads the current scene after a retry or loads the
    /// Game scene otherwise.
    /// </summary>
    private void ToMainRoom()
    {
        UpdatePortalGameData();
        Common.ShowChartBoostOutGame();
        SceneManager.LoadScene(retry ? SceneManager.GetActiveScene().buildIndex : (int)Scenes.Game);
    }

    /// <summary>
    /// The score is rows built minus 7. JumperHighscoreV2 is raised when it is beaten, so the popup
    /// gets the new best in that case.
    /// </summary>
    private RewardData CreateRewardData()
    {
        RewardData rewardData = new RewardData();

        int currentScore = (gridTotalIndex - 7);
        int highscore = PlayerPrefs.GetInt("JumperHighscoreV2");
        int coins = coinsCollected;

        if (currentScore > highscore)
        {
            PlayerPrefs.SetInt("JumperHighscoreV2", currentScore);
            highscore = currentScore;
        }

        rewardData.score = currentScore;
        rewardData.highscore = highscore;
        rewardData.coinsCollected = coins;

        return rewardData;
    }

    /// <summary>
    /// In the Portal preset, this records the result (WonPortal is true when the animal did not
    /// fall) and closes the portal unless it is in SpawnCoins. Outside that preset, the portal
    /// level still changes while the portal is in SpawnStar.
    /// </summary>
    private void UpdatePortalGameData()
    {
        if (presetController.PresetType == JumperPresetTypes.Portal)
        {
            UpdatePortalLevel();

            PlayerDataManager.Instance.WonPortal = !fell;

            if (PlayerDataManager.Instance.PortalState != PortalStates.SpawnCoins)
            {
                PlayerDataManager.Instance.ClosePortal = true;
            }
        }
        else if (PlayerDataManager.Instance.PortalState == PortalStates.SpawnStar)
        {
            UpdatePortalLevel();
        }
    }

    private void UpdatePortalLevel()
    {
        // Falling or backing out lowers the level by the lose step; anything else raises it by the
        // win step, and the level never goes below 1. For example, level 2 with a decrease of 3
        // gives max(-1, 1) = 1.
        PlayerDataManager.Instance.PortalMinigameLevel = Mathf.Max((fell || goBack ? -portalData.JumperDifficultyDecreasePerLose : portalData.JumperDifficultyIncreasePerWin) + PlayerDataManager.Instance.PortalMinigameLevel, 1);
    }

    /// <summary>
    /// Portal runs that fell outside SpawnCoins wait gameOverPortalTime (1.5 s by default) before
    /// the result; all other runs wait 1 s.
    /// </summary>
    private float GetGameOverTime()
    {
        if (presetController.PresetType == JumperPresetTypes.Portal && fell && PlayerDataManager.Instance.PortalState != PortalStates.SpawnCoins)
        {
            return gameOverPortalTime;
        }

        return gameOverTime;
    }

    /// <summary>
    /// A fall offers the ad continue when allowed and the lose popup otherwise. No fall means the
    /// gift was reached, so the win popup gets the reward data.
    /// </summary>
    private void ShowGameOverUI()
    {
        if (fell)
        {
            if (!ShowWatchAddPopUp())
            {
                GameLost();
            }
        }
        else
        {
            SoundController.instance.PlaySound(Sounds.JumperWin);
            winPopUp.gameObject.SetActive(true);
            winPopUp.InitPopupData(CreateRewardData());
            jumperState = JumperState.WIN;
            SetJumpButtonStatus(false);
        }

        isGameOverComplete = true;
    }

    private void GameLost()
    {
        losePopUp.gameObject.SetActive(true);
        losePopUp.InitPopupData(CreateRewardData());
        jumperState = JumperState.GAMEOVER;
    }

    /// <summary>
    /// Jumps one row up and one column right. While already in the air, a press in the second half
    /// of the jump is queued and an earlier press is dropped. A new row is built on every jump so
    /// the grid keeps its lead. The edge columns can be targeted even while GenerateRow leaves them
    /// empty, and a jump there fails on landing.
    /// </summary>
    private void GoRight()
    {
        if (jumping)
        {
            if (jumpTime > 0.5f)
            {
                queuedInput = 1;
            }

            return;
        }

        if (animalX < gridWidth - 1)
        {
            if (currentPlatform != null)
            {
                currentPlatform.hasAnimal = false;
            }

            animalY += 1;
            animalX += 1;

            jumping = true;
            jumpStart = animal.position;
            jumpEnd = new Vector3(GridX(animalX), (animalY) * platformSpacing + firstOffset, 0);
            skelAnim.AnimationState.SetAnimation(0, "InTheAir", true);

            GenerateRow();
            SoundController.instance.PlaySound(clipJump);
        }
    }

    /// <summary>
    /// Mirror of GoRight for the left side, stopping at column 0.
    /// </summary>
    private void GoLeft()
    {
        if (jumping)
        {
            if (jumpTime > 0.5f)
            {
                queuedInput = -1;
            }

            return;
        }

        if (animalX > 0)
        {
            if (currentPlatform != null)
            {
                currentPlatform.hasAnimal = false;
            }
            animalY += 1;
            animalX -= 1;

            jumping = true;
            jumpStart = animal.position;
            jumpEnd = new Vector3(GridX(animalX), (animalY) * platformSpacing + firstOffset, 0);
            skelAnim.AnimationState.SetAnimation(0, "InTheAir", true);

            GenerateRow();
            SoundController.instance.PlaySound(clipJump);
        }
    }
}
