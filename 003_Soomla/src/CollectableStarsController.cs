/*
 * Runs the map star quest: it places collectable stars at the spot objects, shows a locked egg
 * with the remaining star total, and hatches the portal's egg animal once that total drops below
 * one. A star's id is its index in starSpots. PlayerDataManager.AvailableStars holds the
 * uncollected ids, and availableStars is loaded from it in Init or rebuilt in SpawnStars. Init
 * restores a saved round, while SpawnStars starts a new one with a camera move, the egg appearing
 * and stars flying out of it. A tapped star flies to the stars bar, and then
 * CheckIfAllAreCollected decides whether the quest ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CollectableStarsController : MonoBehaviour
{
    /// <summary>
    /// Spot objects whose list index is the star id saved in player data; stars are parented to
    /// them, and their x positions drive map hints and GetMinMaxStars.
    /// </summary>
    [SerializeField] private List<GameObject> starSpots;
    [SerializeField] private CollectableStar starPrefab;
    [SerializeField] private StarsBar starsBar;
    [SerializeField] private Camera mainCamera;
    [SerializeField] private PortalData portalData;
    [SerializeField] private LockedEggController lockedEggPrefab;
    [SerializeField] private PopupsManager popupManager;
    [SerializeField] private CameraMovement cameraMovement;
    [SerializeField] private UnityEngine.UI.Image jumperStarSticker;
    [SerializeField] private UnityEngine.UI.Image drawingStarSticker;
    [SerializeField] private UnityEngine.UI.Image basketballStarSticker;

    /// <summary>
    /// Local list of uncollected star ids; OnStarClick removes from it and assigns it back to
    /// player data.
    /// </summary>
    private List<int> availableStars = new List<int>();
    /// <summary>
    /// Set by InitLockedEgg; CreateStars with the fly animation reads its position, so the egg must
    /// exist before that call.
    /// </summary>
    private LockedEggController lockedEgg;
    /// <summary>
    /// EnableController assigns this before it calls SetActive(true), which lets OnEnable subscribe
    /// to the popup's events.
    /// </summary>
    private StarHintsPopupController hintsPopup;

    /// <summary>
    /// Returns the lowest and highest x among the uncollected spots, e.g. spots at x 3, -2 and 10
    /// give (-2, 10); with no ids left it returns Vector2.zero instead of running Min and Max on an
    /// empty list.
    /// </summary>
    public Vector2 GetMinMaxStars()
    {
        if (PlayerDataManager.Instance.AvailableStars.Count() < 1)
        {
            return Vector2.zero;
        }

        var starXs = starSpots.Where((_o, _i) => PlayerDataManager.Instance.AvailableStars.Contains(_i)).Select((_s) => _s.transform.position.x).ToList();
        return new Vector2(starXs.Min(), starXs.Max());
    }

    /// <summary>
    /// Restores the round from saved data. With map stars left it rebuilds the stars, egg and bar;
    /// with none left, the egg and bar still appear while mini-game stars remain uncollected.
    /// </summary>
    public void Init()
    {
        availableStars = PlayerDataManager.Instance.AvailableStars.ToList();
        EnableController();

        if (availableStars.Count > 0)
        {
            CreateStars();
            InitLockedEgg();
            hintsPopup.ToggleMapButton(true);
            starsBar.Show(PlayerDataManager.Instance.GetTotalStarsCount());
            ShowMiniGameStickers();
        }
        else
        {
            hintsPopup.ToggleMapButton(false);

            if (!PlayerDataManager.Instance.CollectedStarsInMiniGames)
            {
                InitLockedEgg();
                starsBar.Show(PlayerDataManager.Instance.GetTotalStarsCount());
                ShowMiniGameStickers();
            }
        }

        // The mini-games hint button depends only on mini-game stars, not on map stars.
        hintsPopup.ToggleMiniGamesButton(!PlayerDataManager.Instance.CollectedStarsInMiniGames);
    }

    /// <summary>
    /// Hint buttons are enabled first; if player data still holds uncollected map stars the call
    /// stops there and nothing is respawned.
    /// </summary>
    public void SpawnStars()
    {
        EnableController();
        hintsPopup.ToggleMapButton(true);
        hintsPopup.ToggleMiniGamesButton(true);

        if (PlayerDataManager.Instance.AvailableStars.Count() > 0)
        {
            return;
        }

        // Every spot index becomes available, e.g. five spots give ids 0 to 4, stored both in
        // player data and locally.
        PlayerDataManager.Instance.AvailableStars = availableStars = starSpots.Select((GameObject o, int i) => i).ToList();
        PlayerDataManager.Instance.AvailableDrawingStars = portalData.SpawnEggInPictureIndexes;

        // After a 2-second camera move to the egg's spawn x, PlayEggAppearAnimation continues the
        // sequence.
        cameraMovement.MoveCameraTo(World.instance.GetSpecialSpawnPosition().x, 2f, PlayEggAppearAnimation);
    }

    /// <summary>
    /// The jumper and basketball stickers show while their star is uncollected; the drawing sticker
    /// follows the positive HasDrawingMiniGameStars flag instead.
    /// </summary>
    private void ShowMiniGameStickers()
    {
        jumperStarSticker.gameObject.SetActive(!PlayerDataManager.Instance.CollectedJumperPortalStar);
        basketballStarSticker.gameObject.SetActive(!PlayerDataManager.Instance.CollectedBasketballPortalStar);
        drawingStarSticker.gameObject.SetActive(PlayerDataManager.Instance.HasDrawingMiniGameStars);
    }

    /// <summary>
    /// These subscriptions are undone in OnDisable, so deactivating the object in
    /// CheckIfAllAreCollected also detaches the bar and hint handlers.
    /// </summary>
    private void OnEnable()
    {
        starsBar.OnBarClick.AddListener(OnStarBarClick);
        hintsPopup.OnMapHintClick.AddListener(ShowMapHint);
        hintsPopup.OnMiniGameHintClick.AddListener(ShowMiniGameHint);
    }

    private void OnDisable()
    {
        starsBar.OnBarClick.RemoveListener(OnStarBarClick);
        hintsPopup.OnMapHintClick.RemoveListener(ShowMapHint);
        hintsPopup.OnMiniGameHintClick.RemoveListener(ShowMiniGameHint);
    }

    private void ShowMapHint()
    {
        // Show hint for collecting star in map
        var availableStarIndex = Random.Range(0, availableStars.Count);
        // Int Random.Range excludes its upper bound, so with three stars left the position is 0 to
        // 2, which is then mapped to its spot id.
        var availableStarSpotIndex = availableStars[availableStarIndex];
        var starXPos = starSpots[availableStarSpotIndex].transform.position.x;

        cameraMovement.MoveCameraTo(starXPos, 2f);
        hintsPopup.Close();
    }

    private void PlayEggAppearAnimation()
    {
        // Camera movement stays disabled until WaitAndShootStars turns it back on after the egg
        // effects.
        cameraMovement.enabled = false;
        StartCoroutine(WaitAndShootStars());
    }

    /// <summary>
    /// Sequence: a 0.25 s pause, the egg spawns with appear effects, a 2 s wait, then the bar,
    /// spawn effects and star flight.
    /// </summary>
    private IEnumerator WaitAndShootStars()
    {
        yield return new WaitForSeconds(0.25f);

        InitLockedEgg();
        lockedEgg.ShowAppearEffects();
        yield return new WaitForSeconds(2f);
        starsBar.Show(PlayerDataManager.Instance.GetTotalStarsCount());
        lockedEgg.ShowSpawnStarsEffects();
        cameraMovement.enabled = true;
        ShootStars();
    }

    private void ShootStars()
    {
        CreateStars(true);
        SoundController.instance.PlaySound(Sounds.EggHatch);
    }

    private void EnableController()
    {
        // Init and SpawnStars call this first, because everything else here uses hintsPopup.
        hintsPopup = (StarHintsPopupController)popupManager.GetPopup(Popups.StarHints);
        gameObject.SetActive(true);
    }

    private void ShowMiniGameHint()
    {
        if (PlayerDataManager.Instance.CollectedStarsInMiniGames)
        {
            return;
        }

        // Index 0 is jumper, 1 basketball, 2 drawing, and a collected game falls through to the
        // next one; e.g. a roll of 0 with both jumper and basketball stars collected becomes 2,
        // which launches drawing only while drawing stars remain.
        var miniGameIndex = Random.Range(0, PlayerDataManager.Instance.MiniGamesWithStarsCount);

        if (miniGameIndex == 0)
        {
            if (PlayerDataManager.Instance.CollectedJumperPortalStar)
            {
                miniGameIndex = 1;
            }
            else
            {
                World.instance.PlayJumperV2();
            }
        }

        if (miniGameIndex == 1)
        {
            if (PlayerDataManager.Instance.CollectedBasketballPortalStar)
            {
                miniGameIndex = 2;
            }
            else
            {
                World.instance.PlayBasketball();
            }
        }
        // miniGameIndex = 2 -> Drawing minigame

        // Show hint for collecting star in mini game
        if (miniGameIndex == 2 && PlayerDataManager.Instance.HasDrawingMiniGameStars)
                {
                    World.instance.PlayDrawing();
        }

        hintsPopup.Close();
    }

    /// <summary>
    /// Creates one star per saved id under its spot. With the fly animation each star starts at the
    /// egg's x and y, keeps its own z, and becomes tappable only when its tween completes.
    /// </summary>
    private void CreateStars(bool playInitFlyAnimation = false)
    {
        foreach (var _availableStar in PlayerDataManager.Instance.AvailableStars)
        {
            var _star = Instantiate(starPrefab, starSpots[_availableStar].transform);

            if (playInitFlyAnimation)
            {
                // Crossing the full wall-to-wall width takes 5 s; e.g. walls 20 apart give 0.25 s
                // per unit, so a star 8 units from the egg flies for 2 s.
                var secondPerOneMeterFlight = 5 / Vector3.Distance(World.instance.rightWall.position, World.instance.leftWall.position);
                var distanceBetweenStarAndEgg = Vector3.Distance(_star.transform.position, lockedEgg.transform.position) * secondPerOneMeterFlight;

                _star.transform.position = new Vector3(lockedEgg.transform.position.x, lockedEgg.transform.position.y, _star.transform.position.z);
                _star.gameObject
                    .LeanMove(starSpots[_availableStar].transform.position, distanceBetweenStarAndEgg)
                    .setOnComplete(() => InitStar(_star, _availableStar));
            }
            else
            {
                InitStar(_star, _availableStar);
            }
        }
    }

    private void InitLockedEgg()
    {
        // Every call instantiates a new egg and overwrites the field; its label shows the total
        // star count from player data.
        lockedEgg = Instantiate(lockedEggPrefab, World.instance.GetSpecialSpawnPosition(), Quaternion.identity);
        lockedEgg.SetStars(PlayerDataManager.Instance.GetTotalStarsCount());

        lockedEgg.OnTouched += OnEggTouch;
    }

    private void InitStar(CollectableStar _star, int _starIndex)
    {
        _star.EnableAnimations();
        // The lambda captures this star's id and object, so each tap reports its own star.
        _star.OnTouched += () => OnStarClick(_starIndex, _star.gameObject);
    }

    private void OnStarBarClick()
    {
        World.instance.PrepareSceneForPopup();
        popupManager.ShowPopup(Popups.StarHints);
    }

    private void OnEggTouch()
    {
        OnStarBarClick();
        starsBar.Flash();
    }

    private void OnStarClick(int _starId, GameObject _star)
    {
        // The bar stays non-interactable until the collect tween in OnStarCollected completes.
        starsBar.Interactable = false;

        // Remove returns false for an id that is not in the list, so only a listed star starts a
        // flight.
        if (availableStars.Remove(_starId))
    {
            PlayerDataManager.Instance.AvailableStars = availableStars;

            // The bar's transform position is treated as a screen point and converted to a world
            // target.
            var starBarTargetWorldPos = mainCamera.ScreenToWorldPoint(starsBar.transform.position);
            var distanceToStarBar = Vector3.Distance(starBarTargetWorldPos, _star.transform.position);
            // The shrink time is distance × 0.001, e.g. 500 units give 0.5 s, while the move
            // always lasts 0.5 s and triggers OnStarCollected.
            var secondPerOneMeterFlight = 0.5f / 500f;
            var flyAnimationLength = distanceToStarBar * secondPerOneMeterFlight;

            _star.LeanScale(Vector3.zero, flyAnimationLength);
            _star.LeanMove(starBarTargetWorldPos, 0.5f).setOnComplete(() => OnStarCollected(_star));
        }
    }

    private void OnStarCollected(GameObject _star)
    {
        var totalStarsCount = PlayerDataManager.Instance.GetTotalStarsCount();

        // The egg may already be gone, so the label update is skipped when it is null.
        lockedEgg?.SetStars(totalStarsCount);

        starsBar
        .ChangeStars(totalStarsCount)
        .setOnComplete(() =>
        {
            // After the bar's counter tween, the map hint button reflects the remaining local
            // stars before the end check runs.
            hintsPopup.ToggleMapButton(availableStars.Count > 0);
            starsBar.Interactable = true;
            CheckIfAllAreCollected();
            Destroy(_star);
        });
    }

    private void CheckIfAllAreCollected()
    {
        // The quest ends when the total star count is below one and the portal's egg animal is not
        // already owned.
        if (PlayerDataManager.Instance.GetTotalStarsCount() < 1 && !PlayerDataManager.Instance.AnimalExists(portalData.SpawnEgg, out var _))
        {
            starsBar.Hide();
            Destroy(lockedEgg.gameObject);
            lockedEgg = null;
            // The animal spawns at the egg's special position, and the camera moves there over 1.5
            // s before this controller deactivates.
            World.instance.SpawnAnimal(portalData.SpawnEgg, true);
            World.instance.camMovement.MoveCameraTo(World.instance.GetSpecialSpawnPosition().x, 1.5f);
            gameObject.SetActive(false);
        }
    }
}
