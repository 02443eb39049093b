/*
 * Opens a notification panel with a main image, a title image, an info image and a "go" button.
 * ShowNotifyManager.Show loads the landscape or portrait prefab to match the screen shape,
 * attaches it to the given Canvas or the first one found, and hands the textures and callback to
 * ShowNotifyScript.Show. That method hides the button and starts the panel's Open coroutine.
 * DoBtnActions then pops the button in and keeps it pulsing.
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
using ContainerCoreMain;
using DG.Tweening;

public class ShowNotifyManager
{
    public static ShowNotifyScript Show(Texture2D mainTex, Texture2D title, Texture2D info, Action onClickGo, Canvas renderCanvas = null, Transform tran = null)
    {
        if (renderCanvas == null)
        {
            renderCanvas = GameObject.FindObjectOfType<Canvas>();
        }
        // "ShowNotifyL" is used when the screen is wider than it is tall. A square or portrait
        // screen uses "ShowNotifyP".
        var sns = GameObject.Instantiate(Resources.Load<GameObject>((Screen.width > Screen.height)?"ShowNotifyL":"ShowNotifyP"))
                            .GetComponent<ShowNotifyScript>();
        sns.transform.SetParent(renderCanvas.transform);
        sns.transform.localScale = Vector3.one;
        sns.transform.localPosition = Vector3.zero;
        sns.Show(mainTex, title, info, onClickGo, tran);
        return sns;
    }
}

public class ShowNotifyScript : BasePanel
{
    public RawImage title;
    public RawImage info;
    public Text btnText;
    public RawImage mainImage;

    private Transform btnTran;

    protected override IEnumerator Start()
    {
        btnText.text = I18N.Get("GO_NOW");
        btnText.font = I18N.Font(true);
        return base.Start();
    }

    protected override IEnumerator DoBtnActions()
    {
        // The button starts at scale zero, set in Show. It grows to full size with an overshoot,
        // then pulses between 1 and 1.1 with no end.
        yield return btnTran.DOScale(1, 0.3f).SetEase(Ease.OutBack).WaitForCompletion();
        btnTran.DOScale(1.1f, 1).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    public void Show(Texture2D mainTex, Texture2D titleTex, Texture2D infoTex, Action onClickGo, Transform tran = null)
    {
        mainImage.texture = mainTex;
        title.texture = titleTex;
        info.texture = infoTex;
        btnTran = btnText.transform.parent;
        btnTran.localScale = Vector3.zero;
        // With a null callback no click handler is attached, so the button only animates.
        if (onClickGo != null)
        {
            btnTran.gameObject.OnUpClick((a, b) => {
                onClickGo();
            }, true);
        }
        mOrigin = tran;
        StartCoroutine(Open(tran));
    }
}
