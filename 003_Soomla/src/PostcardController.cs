/*
 * Runs the hat-decorating screen in two phases. In hat selection, a hat is bought with coins or
 * unlocked by a reward video. In gameplay, sticker buttons spawn draggable stamps over the chosen
 * hat. Sticker buttons, stamps and recipients reach the controller through the static instance,
 * which sets stamp depth, switches the sticker scroll view on and off and decides whether sending
 * is allowed. Ad results come in by polling: while watchingAd is set, Update compares
 * CalneNor.CalneNor.instance.currentGetFreeKey against the pending hat or sticker key. Done arms
 * PostcardSave to capture and sets goBack, after which Update fades to black and loads scene 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CalneNor;
public class PostcardController : MonoBehaviour
{
    public Image scrollRectImage;
    public Image inputBlock;
    /// <summary>
    /// Set when a reward video starts for a hat or sticker. While it is true, Update checks the
    /// reported key every frame, and clears the flag on a match or a failure.
    /// </summary>
    private bool watchingAd = false;
    private bool showingAd = false;
    /// <summary>
    /// Alpha of both fade images. It starts at 1 and Awake makes both images black, so the screen
    /// fades in from black. It counts down while the player stays and counts up once goBack is set.
    /// </summary>
    private float fade = 1f;
    public Canvas canvas;
    public GameObject prefabCoin;
    public Camera mainCam;
    public PopupController watchAdGetCoinsPopup;
    public CoinsBar coinsBar;
    public GameObject hatSelectObj;
    public GameObject gamePlayObj;
    /// <summary>
    /// Assigned in Awake and used by stickers, stamps, recipients and ScrollRectFix, so the scene
    /// relies on a single controller.
    /// </summary>
    public static PostcardController instance;
    public Camera gameCam;
    public Camera drawCam;
    public RenderTexture postcardRT;
    public GameObject goStickers;
    public GameObject goSendTo;
    public GameObject btnSend;
    public GameObject btnDone;
    public PostcardSticker[] stickerButtons;
    public Sprite[] stickerSprites;
    /// <summary>
    /// Inspector flags for stickers that need an ad. Start rechecks each true entry against saved
    /// unlocks. An entry can go from true to false but is never set back to true.
    /// </summary>
    public bool[] stickerLocks;
    public GameObject prefabSticker;
    public GameObject prefabStickerStamp;
    public Transform stickers;
    public PostcardSave save;
    public ScrollRect scrollRect;
    public RectTransform rectScroll;
    public LerpScale scrollviewLerpScale;
    public SpriteRenderer spriteRecipient;
    public bool goBack;
    public Image imgFade;
    public Image imgFade2;
    public GameObject homeButton;
    public GameObject backButton;
    public Button[] btnsPets;
    /// <summary>
    /// Sticker whose reward video is pending. Update unlocks this index when the reported key
    /// equals stickerKey followed by it.
    /// </summary>
    public int adStickerIndex = 0;
    public float scrollVelocity = 1000f;
    public float stickersSmoothTime = 0.2f;
    public int decorationSortingOrder = 3;

    /// <summary>
    /// Key prefixes passed to WJUtils. The hat key is followed by the hat type as an int and the
    /// sticker key by the sticker index, e.g. stickerKey + 3 for the fourth sticker. The same
    /// string both stores the unlock and identifies which ad result came back.
    /// </summary>
    private string hatKey = "GetFreeHat_";
    private string stickerKey = "GetFreeSticker_";

    public Hats[] hatList;
    public SpriteRenderer displayHat;
    /// <summary>
    /// Placed stamps in back-to-front order. SortStamps moves a touched stamp to the end and gives
    /// each stamp a depth based on its position in this list.
    /// </summary>
    public List<PostcardStamp> activeStickers;
    public GameObject stickersHolder;

    public PostcardGameState postcardGameState;
    private Hats activeHat;
    /// <summary>
    /// Hat type whose reward video is pending. Update uses it directly as an index into hatList, so
    /// element i of hatList must have type i.
    /// </summary>
    private int ad_hat = 0;

    /// <summary>
    /// Kept as fields so OverlapDisplayHat reuses the same filter and result list on every call.
    /// </summary>
    private ContactFilter2D filter;
    private List<Collider2D> overlappedColliders = new List<Collider2D>();

    private void Awake()
    {
        instance = this;
        activeStickers = new List<PostcardStamp>();
        // The input blocker starts off. OpenWatchAdGetCoinsPopUp turns it on to catch touches
        // behind the popup.
        inputBlock.raycastTarget = false;
        imgFade.color = imgFade2.color = Color.black;
    }

    void Start()
    {
        BannerLogic.ShowBanner(Common.AdsPosition.Top, false);
        ChangeSoundtrack();
        // Wipes the postcard render texture to transparent so nothing drawn earlier shows.
        // RenderTexture.active is reset to null afterwards so later rendering goes back to the
        // screen.
        RenderTexture.active = postcardRT;
        GL.Clear(true, true, Color.clear);
        RenderTexture.active = null;
        int stickersCount = stickerSprites.Length;
        // Buttons are built from stickerSprites, replacing any inspector contents, so stickerLocks
        // needs at least as many entries as stickerSprites.
        stickerButtons = new PostcardSticker[stickersCount];
        for (int i = 0; i < stickersCount; i++)
        {
            PostcardSticker _sticker = Instantiate(prefabSticker, stickers).GetComponent<PostcardSticker>();
            _sticker.index = i;
            _sticker.img.sprite = stickerSprites[i];
            stickerButtons[i] = _sticker;
            // A locked sticker stays locked only if ads are not removed and its free unlock was
            // never saved.
            if (stickerLocks[i])
                stickerLocks[i] = !Common.IsAdsRemoved() && !WJUtils.IsGetFreeUnlocked(stickerKey + i);
            _sticker.adLock.SetActive(stickerLocks[i]);
        }
        HatSelectionStart();
    }

    /// <summary>
    /// Refreshes the hat buttons for the current coin count. Priced hats show their price and pulse
    /// when affordable. Ad-locked hats whose unlock was saved lose the lock and their buy button. A
    /// hat with a price above zero is never checked for an ad unlock, because of the else.
    /// </summary>
    public void InitHats()
    {
        foreach (Hats hat in hatList)
        {
            if (hat.priceCoins > 0)
            {
                hat.price.text = hat.priceCoins.ToString();
                if (hat.priceCoins <= coinsBar.value)
                {
                    if (hat.lerpScale != null)
                        hat.lerpScale.StartCustomLerp(LerpState.Lerp, 2.5f, 0, 0.1f, 1);
                }
            }
            else if (hat.adLocked && WJUtils.IsGetFreeUnlocked(hatKey + (int)hat.type))
            {
                hat.adLocked = false;
                hat.buyButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns true when col overlaps the display hat's PolygonCollider2D. NoFilter lets every
    /// layer and trigger count. PostcardStamp uses this to decide whether a released stamp stays.
    /// </summary>
    public bool OverlapDisplayHat(Collider2D col)
    {
        overlappedColliders.Clear();
        filter.NoFilter();
        displayHat.gameObject.GetComponent<PolygonCollider2D>().OverlapCollider(filter, overlappedColliders);
        if (overlappedColliders.Contains(col))
            return true;
        return false;
    }

    public void HatSelectionStart()
    {
        Clear();
        scrollRectImage.raycastTarget = true;
        // The coin count is reloaded from PlayerPrefs before InitHats, so affordability is judged
        // on the saved value.
        coinsBar.value = PlayerPrefs.GetInt("Coins", 0);
        coinsBar.text.text = coinsBar.value.ToString();
        InitHats();
        postcardGameState = PostcardGameState.HatSelection;
        hatSelectObj.SetActive(true);
        gamePlayObj.SetActive(false);
        displayHat.gameObject.SetActive(false);
        coinsBar.gameObject.SetActive(true);
        backButton.SetActive(false);
        DisableScroll();
    }

    /// <summary>
    /// Shows the decorating phase. The scroll view stays disabled until EnableScroll is called, for
    /// example by a sticker tap or TryActivateScroll.
    /// </summary>
    public void GameplayStart()
    {
        scrollRectImage.raycastTarget = false;
        hatSelectObj.SetActive(false);
        gamePlayObj.SetActive(true);
        displayHat.gameObject.SetActive(true);
        coinsBar.gameObject.SetActive(false);
        backButton.SetActive(true);
        DisableScroll();
    }

    /// <summary>
    /// Shows activeHat on the display hat and replaces its collider. A newly added
    /// PolygonCollider2D builds its shape from the current sprite, so the collider follows the new
    /// hat. Destroy removes the old collider only at the end of the frame.
    /// </summary>
    void ActivateAdLockedHat()
    {
        displayHat.sprite = activeHat.sprite;
        PolygonCollider2D _polygonCollider = displayHat.gameObject.GetComponent<PolygonCollider2D>();
        if (_polygonCollider != null)
        {
            Destroy(_polygonCollider);
        }
        displayHat.gameObject.AddComponent(typeof(PolygonCollider2D));
        GameplayStart();
    }
    /// <summary>
    /// Finds the hat whose type equals _type and handles it in a fixed order. An ad-locked hat
    /// starts a reward video, or unlocks at once on the test channel, and returns. An unaffordable
    /// hat plays the not-enough feedback. Any other hat takes its price in coins, if it has one,
    /// and starts gameplay. If no hat matches, nothing happens.
    /// </summary>
    public void SelectHat(int _type)
    {
        foreach (Hats hat in hatList)
        {
            if ((int)hat.type == _type)
            {
                if (hat.adLocked)
                {
                    SoundController.instance.PlaySound(Sounds.ButtonClick);
                    // On the test channel the ad is skipped and the unlock is saved straight away.
                    if (Common.CHANNEL_TEST)
                    {
                        activeHat = hat;
                        ActivateAdLockedHat();
                        WJUtils.SetGetFreeUnlocked(hatKey + _type, true);
                        return;
                    }
                    if (Common.IsGetFreeRewardVideoReady())
                    {
                        watchingAd = true;
                        // The result arrives later. Update watches for hatKey + ad_hat.
                        ad_hat = _type;
                        WJUtils.PlayGetFreeRewardVideo(hatKey + _type, true);
                    }
                    else
                    {
                        // Shown when no reward video is ready.
                        GlobalMessage.Show(null);
                    }
                    return;
                }
                // For example, a hat priced 80 is refused when the bar holds 50 coins.
                if (hat.priceCoins > coinsBar.value)
                {
                    SoundController.instance.PlaySound(Sounds.NotEnough);
                    coinsBar.CoinsNotEnough();
                    SoundController.instance.PlaySound(Sounds.ButtonClick);
                    return;
                }
                if (hat.priceCoins != 0)
                {
                    coinsBar.RemoveCoins(hat.priceCoins);
                    SoundController.instance.PlaySound(Sounds.Buy);
                }
                SoundController.instance.PlaySound(Sounds.ButtonClick);
                displayHat.sprite = hat.sprite;
                PolygonCollider2D _polygonCollider = displayHat.gameObject.GetComponent<PolygonCollider2D>();
                if (_polygonCollider != null)
                {
                    Destroy(_polygonCollider);
                }
                displayHat.gameObject.AddComponent(typeof(PolygonCollider2D));
                GameplayStart();
                return;
            }
        }
    }

    /// <summary>
    /// Opens the coin popup and turns on inputBlock so touches behind it are caught.
    /// CloseWatchAddPopUp reverses both and resets the popup's scale.
    /// </summary>
    public void OpenWatchAdGetCoinsPopUp()
    {
        if (watchAdGetCoinsPopup != null)
        {
            watchAdGetCoinsPopup.gameObject.SetActive(true);
            SoundController.instance.PlaySound(Sounds.ButtonClick);
            inputBlock.raycastTarget = true;
        }
    }
    public void CloseWatchAddPopUp()
    {
        if (watchAdGetCoinsPopup != null)
        {
            watchAdGetCoinsPopup.gameObject.SetActive(false);
            watchAdGetCoinsPopup.ResetScale();
            inputBlock.raycastTarget = false;
        }
    }

    /// <summary>
    /// Only sets goBack. Update then runs the fade and changes scene, so the exit takes several
    /// frames.
    /// </summary>
    public void Back()
    {
        SoundController.instance.PlaySound(Sounds.ButtonClick);
        goBack = true;
    }

    /// <summary>
    /// Re-enables the sticker scroll only when no placed stamp still holds a touch.
    /// </summary>
    public void TryActivateScroll()
    {
        foreach (PostcardStamp stamp in activeStickers)
        {
            if (stamp.touch != null)
                return;
        }
        EnableScroll();
    }

    /// <summary>
    /// Refuses while any sticker button or stamp still holds a touch, so the send screen cannot
    /// open in the middle of a drag. Buttons are checked first and stamps only if no button is
    /// touched.
    /// </summary>
    bool CanSend()
    {
        bool _canSend = true;
        foreach (PostcardSticker _sticker in stickerButtons)
        {
            if (_sticker.touch != null)
            {
                _canSend = false;
                print("_sticker " + _sticker.name + " has touch _canSend = false");
                break;
            }
        }
        if (!_canSend)
            return _canSend;
        foreach (PostcardStamp _stamp in activeStickers)
        {
            if (_stamp.touch != null)
            {
                print("_stamp " + _stamp.name + " has touch _canSend = false");
                _canSend = false;
                break;
            }
        }
        return _canSend;
    }

    /// <summary>
    /// Switches to the recipient picker and hides navigation, stickers and the scroll view. The
    /// picture is saved later, when a recipient calls SendTo.
    /// </summary>
    public void Send()
    {
        if (!CanSend())
            return;
        SoundController.instance.PlaySound(Sounds.ButtonClick);
        backButton.SetActive(false);
        homeButton.SetActive(false);
        goSendTo.SetActive(true);
        goStickers.SetActive(false);
        btnSend.SetActive(false);
        scrollRect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Arms PostcardSave so its next OnPreRender captures the picture, and starts the exit fade.
    /// </summary>
    public void Done()
    {
        SoundController.instance.PlaySound(Sounds.ButtonClick);
        save.shouldRender = true;
        goBack = true;
    }

    /// <summary>
    /// Stores the recipient index in World and the id used in the saved file name, then finishes.
    /// The id has to be set before Done because PostcardSave builds the file name at capture time.
    /// </summary>
    public void SendTo(string _id, int index)
    {
        World.recipientAnimal = index;
        save.SetAnimalID(_id);
        goSendTo.SetActive(false);
        Done();
    }

    public void DisableScroll()
    {
        // StopMovement clears leftover scroll velocity before disabling, so the list does not
        // resume gliding when it is enabled again.
        scrollRect.StopMovement();
        scrollRect.enabled = false;
    }

    public void EnableScroll()
    {
        scrollRect.enabled = true;
    }

    /// <summary>
    /// Brings _stamp to the front: it goes last both in activeStickers and in sibling order. Every
    /// stamp then gets z = -0.01 × its 1-based position, so three stamps get -0.01, -0.02 and
    /// -0.03. forceZ keeps that depth while a stamp is dragged.
    /// </summary>
    public void SortStamps(PostcardStamp _stamp)
    {
        activeStickers.Remove(_stamp);
        activeStickers.Add(_stamp);
        _stamp.transform.SetAsLastSibling();
        int _depth = 1;
        float _zOffset = 0;
        float _zMult = 0.01f;
        Vector3 _pos = Vector3.zero;
        foreach (PostcardStamp stamp in activeStickers)
        {
            _pos = stamp.transform.position;
            _pos.z = (_zOffset - _depth * _zMult);
            stamp.forceZ = _pos.z;
            stamp.transform.position = _pos;
            _depth++;
        }
    }

    /// <summary>
    /// Spawns a stamp of the given sticker at a screen position (the sticker button passes the
    /// screen centre). It adds a collider shaped from the sprite and sorts the stamp to the front.
    /// SortStamps replaces the z of -6 set here.
    /// </summary>
    public void CreateStamp(int index, Vector3 _pos)
    {
        Vector3 _worldPos = gameCam.ScreenToWorldPoint(_pos);
        _worldPos.z = -6;
        GameObject _stampGo = Instantiate(prefabStickerStamp, _worldPos, Quaternion.identity, stickersHolder.transform);
        PostcardStamp _stamp = _stampGo.GetComponent<PostcardStamp>();
        _stampGo.GetComponent<SpriteRenderer>().sprite = stickerSprites[index];
        _stampGo.GetComponent<SpriteRenderer>().sortingOrder = decorationSortingOrder;
        _stampGo.AddComponent(typeof(PolygonCollider2D));
        _stamp.polygonCollider2D = _stampGo.GetComponent<PolygonCollider2D>();
        activeStickers.Add(_stamp);
        SortStamps(_stamp);
        DisableScroll();
        EnableScroll();
        SoundController.instance.PlaySound(Sounds.ButtonClick);
    }
    /// <summary>
    /// Used when a sticker is pulled off its button. The new stamp takes over the same touch
    /// through OnTouch, which also sorts it. The scroll stays disabled so the drag moves the stamp
    /// rather than the list.
    /// </summary>
    public void CreateStamp(int index, TouchInfo _touch)
    {
        Vector3 _worldPos = gameCam.ScreenToWorldPoint(_touch.screenPos);
        _worldPos.z = -6;
        GameObject _stampGo = Instantiate(prefabStickerStamp, _worldPos, Quaternion.identity, stickersHolder.transform);
        PostcardStamp _stamp = _stampGo.GetComponent<PostcardStamp>();
        _stampGo.GetComponent<SpriteRenderer>().sprite = stickerSprites[index];
        _stampGo.GetComponent<SpriteRenderer>().sortingOrder = decorationSortingOrder;
        _stampGo.AddComponent(typeof(PolygonCollider2D));
        _stamp.polygonCollider2D = _stampGo.GetComponent<PolygonCollider2D>();
        activeStickers.Add(_stamp);
        _stamp.OnTouch(_touch);
        DisableScroll();
        SoundController.instance.PlaySound(Sounds.ButtonClick);
    }

    public void DrawHat()
    {
        drawCam.Render();
        foreach (PostcardStamp _stamp in activeStickers)
        {
        }
    }

    /// <summary>
    /// Stickers that are already unlocked are ignored. Otherwise this follows the same three paths
    /// as ad-locked hats: an instant saved unlock on the test channel, a reward video that Update
    /// matches against stickerKey + adStickerIndex, or a message when no video is ready.
    /// </summary>
    public void StickerUnlock(int index)
    {
        if (!stickerLocks[index])
            return;
        if (Common.CHANNEL_TEST)
        {
            stickerLocks[index] = false;
            stickerButtons[index].adLock.SetActive(false);
            WJUtils.SetGetFreeUnlocked(stickerKey + index, true);
        }
        else if (Common.IsGetFreeRewardVideoReady())
        {
            adStickerIndex = index;
            watchingAd = true;
            WJUtils.PlayGetFreeRewardVideo(stickerKey + adStickerIndex, true);
        }
        else
        {
            GlobalMessage.Show(null);
        }
    }

    /// <summary>
    /// Wipes the render texture and destroys every stamp under stickersHolder. activeStickers is
    /// replaced with a new empty list, and the destroyed objects disappear at the end of the frame.
    /// </summary>
    public void Clear()
    {
        RenderTexture.active = postcardRT;
        GL.Clear(true, true, Color.clear);
        RenderTexture.active = null;
        activeStickers = new List<PostcardStamp>();
        foreach (Transform _child in stickersHolder.transform)
        {
            Destroy(_child.gameObject);
        }
    }

    public void ChangeSoundtrack()
    {
        if (MusicController.instance != null)
            MusicController.instance.PlayMaskSoundtrack();
    }

    public void BackButtonClick()
    {
        SoundController.instance.PlaySound(Sounds.ButtonClick);
        HatSelectionStart();
    }

    /// <summary>
    /// Raises alpha by 1.5 per second and returns true once the screen is fully black, which takes
    /// about 0.67 s from 0. Any global message is hidden first so it does not stay over the fade.
    /// </summary>
    bool FadeOut()
    {
        if (GlobalMessage.IsActive())
        {
            GlobalMessage.Hide();
        }
        fade += Time.deltaTime * 1.5f;
        imgFade2.color = imgFade.color = new Color(0, 0, 0, fade);
        if (fade >= 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// SmoothDamp state for the sticker strip. Each frame its position is applied to rectScroll as
    /// a leftward offset.
    /// </summary>
    float stickersPos;
    float stickersTargetPos;
    float stickersVelocity;
    void Update()
    {
        stickersPos = Mathf.SmoothDamp(stickersPos, stickersTargetPos, ref stickersVelocity, stickersSmoothTime);
        rectScroll.anchoredPosition = Vector3.left * stickersPos;
        // Polls for reward results. The reported key is compared with the pending hat key, then
        // the pending sticker key, then the failure marker. On any match the key is reset to empty
        // so the same result is not handled twice.
        if (watchingAd)
        {
            if (CalneNor.CalneNor.instance.currentGetFreeKey == (hatKey + ad_hat))
            {
                watchingAd = false;
                // ad_hat is used as an index into hatList, so this relies on hatList order
                // matching hat types.
                activeHat = hatList[ad_hat];
                hatList[ad_hat].buyButton.gameObject.SetActive(false);
                ActivateAdLockedHat();
                CalneNor.CalneNor.instance.currentGetFreeKey = "";
            }
            else if (CalneNor.CalneNor.instance.currentGetFreeKey == (stickerKey + adStickerIndex))
            {
                watchingAd = false;
                stickerLocks[adStickerIndex] = false;
                stickerButtons[adStickerIndex].adLock.SetActive(false);
                CalneNor.CalneNor.instance.currentGetFreeKey = "";
            }
            else if (CalneNor.CalneNor.instance.currentGetFreeKey == CalneNor.CalneNor.instance.getFreeFailed)
            {
                watchingAd = false;
                CalneNor.CalneNor.instance.currentGetFreeKey = "";
            }
        }

        // Once goBack is set, back input is no longer checked. The fade runs until it reaches 1,
        // then scene 1 is loaded.
        if (goBack)
        {
            if (FadeOut())
            {
                Common.ShowChartBoostOutGame();
                SceneManager.LoadScene((int)Scenes.Game);
            }
        }
        else
        {
            // The Escape key, which Unity also reports for the Android back button, or Menu also
            // starts the exit.
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Menu))
            {
                goBack = true;
            }
            // Fades in at 2 per second until alpha reaches zero.
            if (fade > 0)
                fade -= Time.deltaTime * 2;
            imgFade2.color = imgFade.color = new Color(0, 0, 0, fade);
        }
    }
}
