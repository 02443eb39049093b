/*
 * Shared behaviour for popups, chosen by popupType. On enable it resets the ad state, closes the
 * shop and games panels unless this popup is one of them, marks a popup active on World, and can
 * grow the popup from zero to scaleTo. Ad popups start a rewarded video in ShowAd, then poll in
 * UpdateAd each frame until the ad system reports their key, which grants coins, an egg timer skip
 * or OnWatchedAd. Close clears World's flag, pays bonus coins, and hides or destroys the object by
 * type.
 */
using UnityEngine;
using UnityEngine.UI;
using CalneNor;

public class PopupController : MonoBehaviour
{
    public PostcardController postcardGame;
    public SpeedUpTimer speedUp;
    public float smoothTime = 0.2f;
    private float scale;
    /// <summary>
    /// Grow target; Shop and Games popups raise it to 0.95 in OnEnable.
    /// </summary>
    private float scaleTo = 0.85f;
    private float velocity;

    public int watchAdCoinReward = 50;
    public int bonusCoinsReward = 10;

    public bool animateIn = true;

    public AnimalBabyBehaviour abb;
    public Machine machine;
    public UnityEngine.UI.Text priceText;


    /// <summary>
    /// Reward keys compared with the ad system's currentGetFreeKey; each popup reacts only to its
    /// own key.
    /// </summary>
    string watchAdGetCoins = "WatchAdGetCoins";
    string watchToSkipEggHatching = "watchToSkipMatching";
    string watchAdToPortal = "watchAdToPortal";

    public bool clickAnywhere;
    public Popups popupType;
    public UnityEngine.UI.Text score;
    public UnityEngine.UI.Text highscore;
    public UnityEngine.UI.Text coinsCollected;
    public Spine.Unity.SkeletonGraphic skeleton;
    AnimalTypes skin;

	/// <summary>
	/// Cleared in OnDisable, so listeners must be attached again each time the popup is shown.
	/// </summary>
	public System.Action OnWatchedAd { get; set; }

    private bool multiPopUp;

    /// <summary>
    /// None after enable and Show once a video starts, then Complete after the reward; UpdateAd
    /// acts only in the Show state.
    /// </summary>
    AdState adState;

    private void OnDisable()
    {
        OnWatchedAd = null;
    }

    private void OnEnable()
    {
        adState = AdState.None;
        // ResetScale at the end of OnEnable sets the scale to zero, so the grow animation restarts
        // on every show.
        if(animateIn) transform.localScale = Vector3.one * scale;
        if (World.instance != null)
        {
            World.instance.DeactivateNoDecorateGroup();
            if (popupType != Popups.Shop)
            {
                World.instance.ShopClose();
            }
            if (popupType != Popups.Games)
            {
                World.instance.GamesClose();
            }
            World.instance.popupActive = true;
        }

        switch (popupType)
        {
					case Popups.BonusCoins:
						// The bonus amount is written into the Text of the first child's first
						// child.
						transform.GetChild(0).GetChild(0).GetComponent<Text>().text = bonusCoinsReward.ToString();
            
						break;

					case Popups.Shop:
						scaleTo = 0.95f;
						break;

					case Popups.Games:
						scaleTo = 0.95f;
						break;

					case Popups.MatchingMachine:
                        

						break;

					case Popups.AdToSkipMatching:
                       

						break;

					case Popups.AdSkipEggHatching:

						break;
        }
        if (animateIn) ResetScale();
    }

    public virtual void InitPopupData(RewardData _data)
    {
        if (score != null) score.text = _data.score.ToString();
        if (highscore != null) highscore.text = _data.highscore.ToString();
        if (coinsCollected != null) coinsCollected.text = _data.coinsCollected.ToString();
    }

    public void ShowAd(string _adLocation)
    {
        // Test channel builds play no ad: egg skip adds 20 minutes, coin popups pay out, and other
        // types invoke OnWatchedAd and close.
        if (Common.CHANNEL_TEST)
        {
            switch (popupType)
            {
                case Popups.AdSkipEggHatching:
                    SkipEggHatchTimer(20);
                    break;
                case Popups.WatchAdGetCoins:
                    RewardCoins();
                    break;
                default:
                    OnWatchedAd?.Invoke();
                    Close();
                    break;
            }
        }
        else
        {
            // With no video ready a global message is shown and adState stays None, so no reward
            // follows.
            if (Common.IsGetFreeRewardVideoReady())
            {
                WJUtils.PlayGetFreeRewardVideo(_adLocation);
                adState = AdState.Show;
            }
            else
                GlobalMessage.Show(null);
        }
    }

    public void RewardCoins()
    {
        if (postcardGame != null)
        {
            // The postcard game uses its own coin bar and the raw position; otherwise the screen
            // position is converted through the game camera.
            postcardGame.coinsBar.AddCoins(watchAdCoinReward, transform.position);
        }
        else
        {
            World.coinsBar.AddCoins(watchAdCoinReward, World.instance.gameCamera.ScreenToWorldPoint(transform.position));
        }
    }

    public void ResetScale()
    {
        scale = 0f;
        transform.localScale = Vector3.one * scale;
    }

    void Update()
    {
        if (animateIn)
        {
            // SmoothDamp keeps velocity between frames and eases scale toward scaleTo over roughly
            // smoothTime seconds.
            scale = Mathf.SmoothDamp(scale, scaleTo, ref velocity, smoothTime);
            transform.localScale = Vector3.one * scale;
        }

        if (clickAnywhere && Input.GetMouseButtonDown(0))
        {
            Close();
        }

        switch (popupType)
        {
            case Popups.WatchAdGetCoins:
                UpdateAd(RewardCoins, watchAdGetCoins);
                break;
            case Popups.AdSkipEggHatching:
                UpdateAd(() =>
                {
                    SkipEggHatchTimer();
                }, watchToSkipEggHatching);
                break;
            case Popups.Portal:
                UpdateAd(OnWatchedAd, watchAdToPortal);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// In Show, a matching key runs the reward once, sets Complete, clears the key and turns off
    /// that key's get-free unlock; a failed-ad key is cleared with no reward, and adState stays
    /// Show.
    /// </summary>
    void UpdateAd(System.Action _onComplete, string getFreeKey)
    {

        switch (adState)
        {

            case AdState.Show:

                if (CalneNor.CalneNor.instance.currentGetFreeKey == getFreeKey)
                {

                    adState = AdState.Complete;
                    _onComplete?.Invoke();
                    CalneNor.CalneNor.instance.currentGetFreeKey = "";
                    WJUtils.SetGetFreeUnlocked(getFreeKey, false);
                    return;
                }
                else
                {

                    if (CalneNor.CalneNor.instance.currentGetFreeKey == CalneNor.CalneNor.instance.getFreeFailed)
                    {

                        CalneNor.CalneNor.instance.currentGetFreeKey = "";
                    }
                }

                break;
        }
    }

    private void SkipEggHatchTimer(int _min = 20)
    {
        if (abb != null)
        {
            // Skipped minutes add up on the timer and are saved under a key built from the animal
            // data id.
            abb.timer.skipMinutes += _min;
            PlayerPrefs.SetInt("EggSkipMinutes" + abb.animalData.id, abb.timer.skipMinutes);
        }
        Close();
    }

    public void ButtonPress()
    {
        SoundController.instance.PlaySound(Sounds.ButtonClick);
        switch (popupType)
        {
            case Popups.Portal:
                ShowAd(watchAdToPortal);
                break;
            case Popups.AdSkipEggHatching:
                ShowAd(watchToSkipEggHatching);
                break;
            case Popups.AdToSkipMatching:
                // Moves the machine's target time 15 minutes earlier, with no ad shown.
                if (machine != null)
                    machine.timer.targetTime = machine.timer.targetTime.AddMinutes(-15);
                Close();
                break;
            case Popups.BonusCoins:
                Close();
                break;
            case Popups.WatchAdGetCoins:
                ShowAd(watchAdGetCoins);
                break;
            case Popups.PrivacyPolicy:
                Close();
                break;
            default:
                Close();
                break;
        }
    }

    public void SetAnimalBaby(AnimalBabyBehaviour _egg)
    {
        abb = _egg;
        speedUp.Init(abb.timer);
    }
    public void Close()
    {
        SoundController.instance.PlaySound(Sounds.ButtonClick);
        // popupActive is cleared only when multiPopUp is false; the no-decorate group is
        // reactivated in either case.
        if (World.instance != null && !multiPopUp)
        {
            World.instance.ActivateNoDecorateGroup();
            World.instance.popupActive = false;
        }

        if (World.instance != null)
        {
            World.instance.ActivateNoDecorateGroup();
        }
        switch (popupType)
        {
            case Popups.BonusCoins:
                if (World.instance != null)
                {
                    World.coinsBar.AddCoins(bonusCoinsReward, World.instance.gameCamera.ScreenToWorldPoint(transform.position));

                    if (PlayerPrefs.GetInt("FirstBonusCoins", 0) == 0)
                    {
                        PlayerPrefs.SetInt("FirstBonusCoins", 1);
                    }
                }

                gameObject.SetActive(false);
                break;
            case Popups.WatchAdGetCoins:
                if (postcardGame != null)
                {
                    // The postcard game handles this close, and the early return skips the jumper
                    // flag below.
                    postcardGame.CloseWatchAddPopUp();
                    return;
                }
                else
                {
                    gameObject.SetActive(false);
                }
                break;
            case Popups.Shop:
                World.instance.ShopClose();
                break;
            case Popups.Games:
                World.instance.GamesClose();
                break;
            case Popups.MatchingMachine:
            case Popups.AdToSkipMatching:
            case Popups.AdSkipEggHatching:
            case Popups.PrivacyPolicy:
            case Popups.Portal:
            case Popups.StarHints:
                gameObject.SetActive(false);
                break;
            default:
                // Types not listed are destroyed instead of hidden, so that instance is not
                // reused.
                Destroy(gameObject);
                break;
        }

        // Every close that reaches this point sets the jumper's goBack flag when a jumper
        // controller exists.
        if (JumperController.instance != null) JumperController.instance.goBack = true;
    }
}
