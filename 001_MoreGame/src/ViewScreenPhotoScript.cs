/*
 * Opens a photo viewer with show, save and share buttons, plus a daily share-reward bubble.
 * ViewScreenPhotoManager.Show picks the landscape or portrait prefab, parents it to a canvas and
 * calls ViewScreenPhotoScript.Show. That method stores the callbacks, sizes the photo and decides
 * whether the bubble appears. Pressing share saves today's date string. When the app later returns
 * to the foreground on that same date, OnWillEnterForeground calls the share-finished callback
 * once and saves a done flag. The last step uses two PlayerPrefs keys, one for the share date and
 * one for the done flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using Spine;
using TORVILOR.MODULE;
using DG.Tweening;

public class ViewScreenPhotoManager {
    public static ViewScreenPhotoScript Show(Texture2D showingPhoto, Texture2D bubleGift, Action<Texture2D> onShowClicked, Action<Texture2D> onSaveClicked, Action<Texture2D> onShareClicked, Action onShareFinished, Canvas renderCanvas = null, Transform tran = null)
    {
        if (renderCanvas == null)
        {
            renderCanvas = GameObject.FindObjectOfType<Canvas>();
        }
        var sns = GameObject.Instantiate(Resources.Load<GameObject>((Screen.width > Screen.height) ? "ViewScreenPhotoL" : "ViewScreenPhotoP"))
                            .GetComponent<ViewScreenPhotoScript>();
        sns.transform.SetParent(renderCanvas.transform);
        sns.transform.localScale = Vector3.one;
        sns.transform.localPosition = Vector3.zero;
        sns.Show(showingPhoto, bubleGift, onShowClicked, onSaveClicked, onShareClicked, onShareFinished, tran);
        return sns;
    }
}

public class ViewScreenPhotoScript : BasePanel {
    public RawImage photo;
    public IconTextButton showBtn;
    public IconTextButton saveBtn;
    public IconTextButton shareBtn;
    public Image bubble;

    const string SHARE_DATE_KEY = "share_date_key";
    const string SHARE_DONE_KEY = "share_done_key";

    Action<Texture2D> mOnShowClicked;
    Action<Texture2D> mOnSaveClicked;
    Action<Texture2D> mOnShareClicked;
    Action mOnShareFinished;

    Texture2D mShowingPhoto;

    bool isShared = false;

    protected override IEnumerator Start()
    {

        if (WJApplication.AppInstance) {
            // Removing the handlers before adding them keeps one subscription each even if they
            // were already attached.
            WJApplication.AppInstance.onApplicationDidEnterBackground -= OnEnterBackground;
            WJApplication.AppInstance.onApplicationWillEnterForeground -= OnWillEnterForeground;

            WJApplication.AppInstance.onApplicationDidEnterBackground += OnEnterBackground;
            WJApplication.AppInstance.onApplicationWillEnterForeground += OnWillEnterForeground;

        }


        showBtn.Set(null, "SHOW_NAME", () => {
            mOnShowClicked(mShowingPhoto);
        }, 0);
        saveBtn.Set(null, "SAVE_PHOTO", () => {
            mOnSaveClicked(mShowingPhoto);
        }, 0);
        shareBtn.Set(null, "SHARE_PHOTO", () => {

            // The date is saved before the share callback runs. The foreground handler relies on
            // it to tell that a share was started today.
            PlayerPrefs.SetString(SHARE_DATE_KEY, G.GetDateString());
            mOnShareClicked(mShowingPhoto);
        }, 0);

        return base.Start();
    }

    public void Show(Texture2D showingPhoto, Texture2D bubleGift, Action<Texture2D> onShowClicked, Action<Texture2D> onSaveClicked, Action<Texture2D> onShareClicked, Action onShareFinished, Transform tran = null) {

        mOnShowClicked = onShowClicked;
        mOnSaveClicked = onSaveClicked;
        mOnShareClicked = onShareClicked;
        mShowingPhoto = showingPhoto;
        mOnShareFinished = onShareFinished;
        mOrigin = tran;

        mShowingPhoto = showingPhoto;
        photo.texture = mShowingPhoto;

        var photoWidth = mShowingPhoto.width;
        var photoHeight = mShowingPhoto.height;
        // The container scale is set from the photo's shorter side, and the photo size is divided
        // by that scale. This keeps the on-screen photo at 0.68 of its pixel size. Example: a
        // 1080×1920 photo gives a scale of 1.35 and a sizeDelta of about 544×967, which appears as
        // 734×1306.
        var scale = Mathf.Min(photoWidth, photoHeight) / 800f;
        container.localScale = Vector3.one * scale;
        photo.rectTransform.sizeDelta = new Vector2(photoWidth, photoHeight)*0.68f /scale;


        // The bubble appears only if no share has been recorded with today's date. It also resets
        // the done flag, so a share made later today can be rewarded.
        if (PlayerPrefs.GetString(SHARE_DATE_KEY, "") != G.GetDateString()){
            
            bubble.gameObject.SetActive(true);
            // The bubble's first child must carry a RawImage, which receives the gift texture at
            // its native size.
            var gift = bubble.transform.GetChild(0).GetComponent<RawImage>();
            gift.texture = bubleGift;
            gift.SetNativeSize();
            PlayerPrefs.SetInt(SHARE_DONE_KEY, 0);
        }
        else {
            bubble.gameObject.SetActive(false);
        }
        StartCoroutine(Open(tran));
    }

    Event OnEnterBackground()
    {
        return null;
    }

    Event OnWillEnterForeground()
    {
        // This rewards only a share started today that has not been rewarded yet. Setting the done
        // flag before the callback stops later foreground events from firing it again that day.
        if (PlayerPrefs.GetInt(SHARE_DONE_KEY, 0) != 1 && PlayerPrefs.GetString(SHARE_DATE_KEY, "") == G.GetDateString())
        {
            if (mOnShareFinished != null) {
                isShared = true;
                PlayerPrefs.SetInt(SHARE_DONE_KEY, 1);
                mOnShareFinished();

            }
        }


        return null;
    }

    void OnDestroy()
    {
        // Unsubscribing here stops the app events from calling into a destroyed panel.
        if (WJApplication.AppInstance)
        {
            WJApplication.AppInstance.onApplicationDidEnterBackground -= OnEnterBackground;
            WJApplication.AppInstance.onApplicationWillEnterForeground -= OnWillEnterForeground;
        }
    }
}
