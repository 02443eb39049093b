/*
 * Drives a portal object from persisted player data: whether it is available, and whether it is
 * open or closed on a cooldown timer. Init calls CheckAndEnablePortal, which picks open or closed
 * from the ClosePortal flag and the stored cooldown time, then sets isWaitingForPortal. Update
 * polls the timer while that flag is set and reopens the portal once the timer is done. Touching
 * the timer opens an ad popup, and a watched ad skips the timer and clears the stored cooldown.
 * OpenPortal and ClosePortal run LeanTween animations on doors, gate, fill, bulbs, shadow and
 * glow, ending with a reward image on the monitor or with the timer and ad button.
 */
using System;
using System.Linq;
using UnityEngine;

public class PortalController : MonoBehaviour {
    [SerializeField] private PopupsManager popupsManager;

    [SerializeField] private PortalData portalData;
    [SerializeField] private ScaleByZ scaler;
    [SerializeField] private Timer timer;
    [SerializeField] private CollectableStarsController starsController;
    [Header("Visuals")] [SerializeField] private SpriteRenderer portalShadow;

    [SerializeField] private SpriteRenderer portalGlow;

    [SerializeField] private Sprite openGates;
    [SerializeField] private Sprite closedGates;
    [SerializeField] private SpriteRenderer gates;
    [SerializeField] private GameObject particles;
    [SerializeField] private Transform doorLeft;
    [SerializeField] private Transform doorRight;
    [SerializeField] private Transform fill;
    [SerializeField] private Transform insideFillBack;
    [SerializeField] private SpriteRenderer bulbs;
    [SerializeField] private SpriteRenderer monitor;
    [SerializeField] private float doorClosedX;
    [SerializeField] private float doorOpenX;
    [SerializeField] private Vector2 openYMinMax;
    [SerializeField] private float closedY;
    [SerializeField] private Sprite eggImage;
    [SerializeField] private Sprite coinImage;
    [SerializeField] private float eggImageScale;
    [SerializeField] private float coinImageScale;
    [SerializeField] private float starImageScale;
    [SerializeField] private float watchAdImageScale;
    [SerializeField] private Color watchAdImageColor;
    [SerializeField] private GameObject portal;
    [SerializeField] private GameObject gate;
    [SerializeField] private Sprite happyFace;
    [SerializeField] private Sprite sadFace;
    [SerializeField] private Sprite starImage;
    [SerializeField] private float floatTime;
    [SerializeField] private float openTime;
    [SerializeField] private float closeTime;
    [SerializeField] private SpriteRenderer adButton;
    [SerializeField] private TMPro.TMP_Text popupTime;

    private bool isWaitingForPortal;

    /// <summary>
    /// The state lives in PlayerDataManager, so availability survives restarts; every state except
    /// Unavailable counts as available.
    /// </summary>
    public bool IsPortalAvailable => PlayerDataManager.Instance.PortalState != PortalStates.Unavailable;

    private PopupController popup;

    public Vector2 GetMinMaxPosition() {
        var starsMinMax = starsController.GetMinMaxStars();
        if (!IsPortalAvailable) return Vector2.zero;
        // Horizontal range covering the stars and the portal, widened to include 0 on the left.
        // Example: stars at (-3, 12) and portal at x=20 give (-3, 20). An unavailable portal gives
        // the zero vector whatever the stars are.
        return new Vector2(Mathf.Min(starsMinMax.x, 0f), Mathf.Max(starsMinMax.y, transform.position.x));
    }

    public void TrySpawnPortalGift(bool _moveCameraTo = false) {
        // The gift spawns only while the portal is still unavailable, no Portal gift is already in
        // the list, every required animal exists at the required life type, and enough animals of
        // that life type exist. The camera is placed 5 units left of the portal.
        if (!IsPortalAvailable && !HasPortalGift && HasAlreadyRequiredPetToUnlockPortal && HasRequiredAmountOfUnlockedPets) {
            World.instance.CreateGift(GiftboxType.Portal, true, transform.position);
            if (_moveCameraTo) {
                World.instance.camMovement.MoveCameraTo(transform.position.x - 5f, 1.5f);
            }
        }
    }

    public void EnablePortal() {
        // Setting the state first makes IsPortalAvailable true, so the guard in
        // CheckAndEnablePortal passes; passing true plays the grow-in from zero scale.
        PlayerDataManager.Instance.PortalState = PortalStates.SpawnEgg;
        CheckAndEnablePortal(true);
    }

    public bool CheckCollision(string _objectName) {
        // Matches by object name only while the portal is available and not waiting out a
        // cooldown.
        return IsPortalAvailable && !isWaitingForPortal && portal.name == _objectName;
    }

    private void OnEnable() {
        // The popup is resubscribed only if one was still held when the component was disabled;
        // the timer touch handler is always attached.
        if (popup != null) popup.OnWatchedAd += OnWatchedAd;
        timer.OnTouched += ShowAdPopup;
    }

    private void OnDisable() {
        timer.OnTouched -= ShowAdPopup;
        if (popup?.OnWatchedAd != null) popup.OnWatchedAd -= OnWatchedAd;
    }

    /// <summary>
    /// Called every time game is started. Any state that should be set after restart should be set here.
    /// </summary>
    public void Init() {
        // Portal visuals are restored before the state branches below, which may spawn stars,
        // extend the room or spawn the egg.
        CheckAndEnablePortal();

        // The first start in SpawnStar spawns the stars once, guarded by SpawnedPortalLockedEgg,
        // and sets the minigame level to the star difficulty.
        if (PlayerDataManager.Instance.PortalState == PortalStates.SpawnStar && !PlayerDataManager.Instance.SpawnedPortalLockedEgg) {
            PlayerDataManager.Instance.SpawnedPortalLockedEgg = true;
            starsController.SpawnStars();
            World.instance.ExtendRoom();
            PlayerDataManager.Instance.PortalMinigameLevel = portalData.InitialPortalJumperStarDifficultyLevel;
        } else if ((PlayerDataManager.Instance.PortalState == PortalStates.SpawnStar || PlayerDataManager.Instance.PortalState == PortalStates.SpawnCoins) && PlayerDataManager.Instance.HasStars) {
            starsController.Init();
        } else if (PlayerDataManager.Instance.PortalState == PortalStates.SpawnCoins && PlayerDataManager.Instance.AnimalExists(portalData.SpawnEgg, out _) == false) {
            World.instance.SpawnAnimal(portalData.SpawnEgg, _specialSpawn: true);
            World.instance.camMovement.MoveCameraTo(World.instance.GetSpecialSpawnPosition().x, 1.5f);
        }

        // Zero means no level has been set yet. Running after the branch above means the star
        // difficulty, when set, is kept.
        if (PlayerDataManager.Instance.PortalMinigameLevel == 0) PlayerDataManager.Instance.PortalMinigameLevel = portalData.InitialPortalJumperDifficultyLevel;
    }

    private void Update() {
        // Polled every frame; clearing the flag first makes the reopen happen once per cooldown.
        if (isWaitingForPortal && timer.IsDone()) {
            isWaitingForPortal = false;
            HideAdButton();
            OpenPortal();
        }
    }

    private void HideAdButton() {
        // Cancels the ping-pong pulse started by ShowTimer before the button is shrunk and
        // deactivated.
        adButton.gameObject.LeanCancel();
        adButton.transform.LeanScale(Vector3.zero, 0.5f);
        adButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// All() over an empty list is true, so an empty list puts no animal requirement on the gift.
    /// </summary>
    private bool HasAlreadyRequiredPetToUnlockPortal => portalData.UnlockAfterAnimals.All(_a => PlayerDataManager.Instance.AnimalExists(_a, out var _l) && _l == portalData.UnlockAfterAnimalLifeType);

    /// <summary>
    /// Gift types are stored as ints, hence the cast for the comparison.
    /// </summary>
    private bool HasPortalGift => World.instance.listGifts.list.Any(_g => _g.type == (int)GiftboxType.Portal);

    /// <summary>
    /// Holds when the number of animals of the configured life type is at least the configured
    /// count.
    /// </summary>
    private bool HasRequiredAmountOfUnlockedPets => portalData.UnlockAfterAnimalsCount <= PlayerDataManager.Instance.GetAnimalsCount(portalData.UnlockAfterAnimalLifeType);

    private void ShowAdPopup() {
        // The popup is stored so OnWatchedAd can close it and OnEnable/OnDisable can re-attach or
        // detach the handler; the popup's time text copies the timer's current text.
        popup = popupsManager.ShowPopup(Popups.Portal);
        popup.OnWatchedAd += OnWatchedAd;
        popupTime.text = timer.timerText.text;
        World.instance.PrepareSceneForPopup();
    }

    private void OnWatchedAd() {
        // Setting the stored cooldown to DateTime.MinValue makes later checks treat it as already
        // elapsed, so the next CheckAndEnablePortal opens the portal instead of restoring the
        // timer.
        timer.Skip();
        PlayerDataManager.Instance.PortalCooldownTime = DateTime.MinValue;
        // Detaching before closing and clearing the field keep OnDisable and OnEnable from
        // touching a closed popup.
        popup.OnWatchedAd -= OnWatchedAd;
        popup.Close();
        popup = null;
    }

    private void CheckAndEnablePortal(bool _firstTime = false) {
        // Nothing is shown while unavailable; callers that enable the portal must set PortalState
        // first.
        if (!IsPortalAvailable) return;

        portal.gameObject.SetActive(true);
        if (_firstTime) {
            scaler.enabled = false;
            portal.transform.localScale = Vector3.zero;
            portal.gameObject.LeanScale(Vector3.one, 1f).setOnComplete(() => { scaler.enabled = true; });
        }

        // Starts a new cooldown: saves end and start times, clears the flag so a restart does not
        // start another, centres the camera, snaps the portal open instantly and then plays the
        // closing animation from there.
        if (PlayerDataManager.Instance.ClosePortal && !Common.IsAdsRemoved()) {
            // The cooldown length is in seconds and also advances the count used to choose between
            // initial and normal cooldown.
            var _time = DateTime.Now.AddSeconds(UpdateAndGetPortalCooldownTime());
            PlayerDataManager.Instance.PortalCooldownTime = _time;

            PlayerDataManager.Instance.PortalCooldownStartTime = DateTime.Now;
            timer.SetTime(_time, PlayerDataManager.Instance.PortalCooldownStartTime);
            PlayerDataManager.Instance.ClosePortal = false;
            World.instance.SetCameraX(transform.position.x);
            OpenPortal(true);
            ClosePortal();
        } else if (PlayerDataManager.Instance.PortalCooldownTime > DateTime.Now && !Common.IsAdsRemoved()) {
            timer.SetTime(PlayerDataManager.Instance.PortalCooldownTime, PlayerDataManager.Instance.PortalCooldownStartTime);
            ClosePortal();
        } else {
            // Reached when no cooldown is pending or ads are removed; players with ads removed
            // never see the closed portal here.
            OpenPortal();
        }

        // Update watches this flag; it stays false with ads removed even if a cooldown time is
        // stored.
        isWaitingForPortal = !Common.IsAdsRemoved() && PlayerDataManager.Instance.PortalCooldownTime > DateTime.Now;
    }

    private int UpdateAndGetPortalCooldownTime() {
        // Example: with TimesInitialPortalCooldown = 2, the first two closings return the initial
        // time while the counter goes 0→1→2; every later closing returns the normal time and
        // leaves the counter at 2.
        if (PlayerDataManager.Instance.PortalClosedTimes < portalData.TimesInitialPortalCooldown) {
            PlayerDataManager.Instance.PortalClosedTimes++;
            return portalData.InitialPortalCooldownTime;
        }

        return portalData.PortalCooldownTime;
    }

    private void OpenPortal(bool _instant = false) {
        particles.SetActive(true);
        // Instant mode zeroes only the door, gate and shadow/glow durations; bulbs and fill still
        // take one second and the monitor sequence is skipped.
        var _time = _instant ? 0f : openTime;
        gates.sprite = openGates;
        timer.Hide();
        HideAdButton();
        // The doors move symmetrically to ±doorOpenX with the same ease.
        doorLeft.LeanMoveLocalX(-doorOpenX, _time).setEase(LeanTweenType.easeInOutQuint);
        doorRight.LeanMoveLocalX(doorOpenX, _time).setEase(LeanTweenType.easeInOutQuint);
        bulbs.gameObject.LeanCancel();
        bulbs.gameObject.LeanAlpha(0.5f, 1f).setOnComplete(StartBulbsAnimation);
        insideFillBack.gameObject.LeanCancel();
        // A loop count of -1 repeats forever; both rotations run until ClosePortal cancels them.
        insideFillBack.LeanRotateAroundLocal(Vector3.back, -360f, 320f).setLoopCount(-1);
        fill.gameObject.LeanCancel();
        fill.LeanScale(Vector3.one, 1f).setOnComplete(StartFillPulseAnimation);
        fill.LeanRotateAroundLocal(Vector3.back, -360f, 40f).setLoopCount(-1);
        gate.LeanCancel();
        // The gate rises to the lower float height, and its completion starts the float loop
        // between the two heights.
        gate.LeanMoveLocalY(openYMinMax.x, _time).setOnComplete(StartFloatAnimation);
        // White resets alpha to full before fading to the computed alpha, which may follow
        // ClosePortal's instant zero-alpha glow.
        portalShadow.color = Color.white;
        portalGlow.color = Color.white;
        var _alpha = GetInitialUnderPortalEffectsAlpha();
        portalShadow.gameObject.LeanAlpha(_alpha, _time);
        portalGlow.gameObject.LeanAlpha(_alpha, _time);
        if (!_instant) {
            monitor.gameObject.LeanCancel();
            monitor.sprite = happyFace;
            // Happy face fades in over 0.5s, holds for 1s while fading out, then the reward image
            // takes its place.
            monitor.gameObject.LeanAlpha(1f, 0.5f).setOnComplete(() => { monitor.gameObject.LeanAlpha(0f, 0.5f).setDelay(1f).setOnComplete(ShowRewardInMonitor); });
        }
    }

    private void ShowRewardInMonitor() {
        switch (PlayerDataManager.Instance.PortalState) {
            case PortalStates.SpawnEgg:
                monitor.sprite = eggImage;
                // A zero-duration tween moves the egg image up 0.16 units from its current local
                // position.
                monitor.transform.LeanMoveLocalY(monitor.transform.localPosition.y + 0.16f, 0f);
                monitor.transform.localScale = new Vector3(eggImageScale, eggImageScale, eggImageScale);

                break;
            case PortalStates.SpawnStar:
                monitor.sprite = starImage;
                monitor.transform.localScale = new Vector3(starImageScale, starImageScale, starImageScale);

                break;
            case PortalStates.SpawnCoins:
                monitor.sprite = coinImage;
                monitor.transform.localScale = new Vector3(coinImageScale, coinImageScale, coinImageScale);
                break;
            case PortalStates.Unavailable:
                monitor.sprite = null;
                monitor.transform.localScale = Vector3.one;
                break;
        }

        // Each branch above only swaps sprite and scale; this shared fade makes the chosen image
        // visible.
        monitor.gameObject.LeanAlpha(1f, 1f);
    }

    /// <summary>
    /// Example: openYMinMax = (1, 2) and closedY = 0 give |(1-0)/(2-0)| = 0.5, times 1.15 = 0.575;
    /// the result is kept within 0 to 1.
    /// </summary>
    private float GetInitialUnderPortalEffectsAlpha() => Mathf.Clamp(Mathf.Abs((openYMinMax.x - closedY) / (openYMinMax.y - closedY)) * 1.15f, 0f, 1f);

    private void ClosePortal() {
        particles.SetActive(false);
        // Undoes the per-reward scale set by ShowRewardInMonitor.
        monitor.transform.localScale = Vector3.one;
        doorLeft.LeanMoveLocalX(-doorClosedX, closeTime).setEase(LeanTweenType.easeOutBounce);
        doorRight.LeanMoveLocalX(doorClosedX, closeTime).setEase(LeanTweenType.easeOutBounce);
        // Cancelling the fill and inner back stops their endless rotations and the fill pulse
        // before the fill shrinks.
        fill.gameObject.LeanCancel();
        insideFillBack.gameObject.LeanCancel();
        fill.LeanScale(Vector3.zero, 1f);
        bulbs.gameObject.LeanCancel();
        bulbs.gameObject.LeanAlpha(0f, closeTime);
        portalShadow.gameObject.LeanCancel();
        portalShadow.gameObject.LeanAlpha(1f, closeTime);
        portalGlow.gameObject.LeanCancel();
        portalGlow.gameObject.LeanAlpha(1f, closeTime);
        gate.LeanCancel();
        // Once the gate is down, the glow is hidden instantly and the gate sprite changes to
        // closed.
        gate.LeanMoveLocalY(closedY, closeTime).setOnComplete(() => {
            portalGlow.gameObject.LeanAlpha(0f, 0f);
            gates.sprite = closedGates;
        });

        // The WonPortal flag picks the face, which fades in and out before the timer appears.
        monitor.sprite = PlayerDataManager.Instance.WonPortal ? happyFace : sadFace;
        monitor.gameObject.LeanAlpha(1f, 1f).setOnComplete(() => { monitor.gameObject.LeanAlpha(0f, 1f).setOnComplete(ShowTimer); });
    }

    private void ShowTimer() {
        timer.Show();
        adButton.gameObject.SetActive(true);
        // After popping in, the button pulses between scale 1 and 1.1 until HideAdButton cancels
        // it.
        adButton.transform.LeanScale(Vector3.one, 0.5f).setOnComplete(() => { adButton.transform.LeanScale(Vector3.one * 1.1f, 0.7f).setLoopPingPong(-1); });
    }

    private void StartFillPulseAnimation() {
        // Repeating ping-pong between full scale and 0.99, giving a slight breathing effect.
        fill.LeanScale(new Vector3(.99f, .99f, .99f), 1f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine);
    }

    private void StartFloatAnimation() {
        portalShadow.gameObject.LeanCancel();
        portalGlow.gameObject.LeanCancel();
        // Shadow and glow pulse toward 0.35 alpha in step with the gate floating between the two
        // open heights over floatTime.
        portalShadow.gameObject.LeanAlpha(.35f, floatTime).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
        portalGlow.gameObject.LeanAlpha(.35f, floatTime).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
        gate.LeanMoveLocalY(openYMinMax.y, floatTime).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
    }

    private void StartBulbsAnimation() {
        // Bulbs pulse between the 0.5 alpha set in OpenPortal and full alpha until ClosePortal
        // cancels them.
        bulbs.gameObject.LeanAlpha(1f, 1f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine);
    }
}
