/*
 * Claim-coin pop-up that offers extra coins for watching a reward video. Show fills in texts and
 * icons and starts the base opening animation. Start wires the buttons and subscribes to the
 * video-closed event. Update polls video readiness every frame and swaps the button text, icon and
 * sprite to match. When a video closes, OnVideoPlayed receives 1 if the closed key is unlocked and
 * 0 otherwise.
 */
using System;
using System.Collections;
using DG.Tweening;
using TORVILOR.MODULE;
using TORVILOR.MODULE.FiveStarsRate;
using UnityEngine;
using UnityEngine.UI;

public class ClaimCoinScript : BasePanel {
    /// <summary>
    /// Lock key this panel passes when it asks for the reward video.
    /// </summary>
    static readonly string mClaimCoin = "claimCoinKey";
    public Image getBtn;
    public Text btnText;
    public Text btnText1;
    public Text btnText2;
    public Text countText;
    public Text coinText;
    public Text closeTextBtn;
    public RawImage videoIcon;
    public RawImage coinIcon;
    [System.NonSerialized]
    public System.Action<int> OnVideoPlayed;
    [System.NonSerialized]
    public System.Action OnStartPlayGetFreeRewardVideo;
    Tweener getBtnAnim;

    public void Show (Texture2D coinTex, Action<int> onVideoPlayedCallback, int count, Transform tran = null) {
        mOrigin = tran;
        SetBtnText ();
        coinIcon.texture = coinTex;
        coinIcon.SetNativeSize ();
        OnVideoPlayed = onVideoPlayedCallback;
        coinText.text = I18N.Get ("WANT_MORE_COINS");
        coinText.font = I18N.Font ();
        countText.text = "+" + count;
        StartCoroutine(Open (tran));
    }

    /// <summary>
    /// Defaults to the not-ready state: one grey CONNECTING line. When ready, that line is blanked
    /// and the two GET_FREE lines share one colour.
    /// </summary>
    private void SetBtnText (bool isNetworkOK = false) {
        btnText.text = isNetworkOK ? "" : I18N.Get ("CONNECTING");
        btnText.font = I18N.Font ();
        btnText1.text = isNetworkOK ? I18N.Get ("GET_FREE1") : "";
        btnText1.font = I18N.Font ();
        btnText2.text = isNetworkOK ? I18N.Get ("GET_FREE2") : "";
        btnText2.font = I18N.Font ();
        if (isNetworkOK) {
            btnText1.color = new Color (0.67f, 0.396f, 0.09f);
            btnText2.color = btnText1.color;
        } else {
            btnText.color = new Color (0.286f, 0.286f, 0.286f);
        }
    }

    protected override IEnumerator Start () {
        // The get button stays hidden until OnOpenReady, after the scale-in has finished.
        getBtn.gameObject.SetActive (false);
        var cBtnLis = EventTriggerListener.Get (closeTextBtn.gameObject);
        cBtnLis.OnUnityClick.RemoveAllListeners ();
        closeTextBtn.text = I18N.Get ("NO_THANKS");
        closeTextBtn.font = I18N.Font ();
        cBtnLis.OnUnityClick.AddListener (() => {
            closeTextBtn.DOKill ();
            closeTextBtn.rectTransform.DOShakeScale (0.3f, 1.1f, 2, 0);
            Close ();
        });
        // The NO_THANKS option appears only after a 2 second delay.
        closeTextBtn.transform.localScale = Vector3.zero;
        closeTextBtn.transform.DOScale (Vector3.one, 0.3f).SetDelay (2).SetEase (Ease.OutBack);

        var listener = EventTriggerListener.Get (getBtn.gameObject);
        listener.OnUnityClick.RemoveAllListeners ();
        listener.OnUnityClick.AddListener (OnClickGet);
        // SetAutoKill(false) keeps this endless 1 to 1.2 pulse alive, so Update can pause and
        // resume the same tween.
        getBtnAnim = getBtn.rectTransform.DOScale (1.2f, 0.3f).SetEase (Ease.Linear).SetLoops (Int32.MaxValue, LoopType.Yoyo).SetAutoKill (false);
        // Paired with the removal in OnDestroy, so the static event stops calling this panel once
        // it is destroyed.
        WJUtils.OnGetFreeRewardVideoClose += OnFreeRewardVideoClose;
        yield return base.Start ();
    }

    protected override void OnOpenReady () {
        getBtn.gameObject.SetActive (true);
    }

    void Update () {
        // Texts are reapplied every frame. The icon texture is reloaded only when its variant no
        // longer matches.
        UpdateGetBtnState (WJUtils.IsGetFreeRewardVideoReady ());
    }

    private void OnDestroy () {
        WJUtils.OnGetFreeRewardVideoClose -= OnFreeRewardVideoClose;
    }

    private void OnFreeRewardVideoClose (string getFreeLockKey, int rewarded) {
        bool unlocked = WJUtils.IsGetFreeUnlocked (getFreeLockKey);
        if (OnVideoPlayed != null) {
            if (unlocked) {
                OnVideoPlayed (1);
            } else {
                OnVideoPlayed (0);
            }
        }
    }

    private void OnClickGet () {
        // A click does nothing while no video is ready. The start hook fires just before playback
        // is requested.
        if (WJUtils.IsGetFreeRewardVideoReady ()) {
            if (OnStartPlayGetFreeRewardVideo != null) {
                OnStartPlayGetFreeRewardVideo ();
            }
            WJUtils.PlayGetFreeRewardVideo (mClaimCoin);
        }
    }

    private void UpdateGetBtnState (bool isNetworkOK) {
        SetBtnText (isNetworkOK);
        // The loaded texture's name records its variant: "_cn" for Chinese and "_s" for the
        // not-ready version.
        bool isReadyCN = videoIcon.texture.name.Contains ("_cn");
        bool isSimple = !videoIcon.texture.name.Contains ("_s");
        if (isReadyCN != I18N.isChinese || isSimple != isNetworkOK) {
            // For example, not ready with Chinese loads "ClaimCoin/ads_s_cn", and ready without
            // Chinese loads "ClaimCoin/ads".
            videoIcon.texture = Resources.Load<Texture2D> ("ClaimCoin/ads" + (isNetworkOK ? "" : "_s") + (I18N.isChinese ? "_cn" : ""));
        }
        if (isNetworkOK) {
            getBtnAnim.Play ();
            getBtn.sprite = Resources.Load<Sprite> ("ClaimCoin/f04");
        } else {
            getBtnAnim.Pause ();
            getBtn.sprite = Resources.Load<Sprite> ("ClaimCoin/f03");
        }
    }
}
