/*
 * Builds the settings panel from a single Show call. Each button is either wired to a sound and an
 * action or hidden when it gets no action. Store is hidden once the app is purchased, and contact
 * is hidden when its URL is empty. Redeem creates a redeem-code panel under the canvas passed to
 * Show and hands it the redeem callback.
 */
using System;
using TORVILOR.MODULE;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings panel. Its prefab holds the buttons its name announces (home, store, show, rate,
/// follow) and the ones every panel has (contact, for parents, user terms, privacy, redeem). Each
/// button calls the callback handed in or opens its URL; redeem opens the redeem-code panel.
/// </summary>
public class GameSettingPanelScript : BasePanel
{
    public Graphic homeBtn;
    public Graphic storeBtn;
    public Graphic showBtn;
    public Graphic rateBtn;
    public Graphic followBtn;
    public Graphic contactBtn;
    public Graphic parentsBtn;
    public Graphic termsBtn;
    public Graphic privacyBtn;
    public Graphic redeemBtn;

    private Canvas renderCanvas;

    public void Show(bool isStore, Canvas canvas, string appId, string followUrl, string contactUrl, string rateUrl, string forparentsUrl, string userTermsUrl, string privacyUrl, Action onClickStore, Action onClickHome, Action<int> onRedeemUsed, bool isPurchased, Transform tran)
    {
        renderCanvas = canvas;
        Wire(homeBtn, onClickHome);
        // A purchased app gets a null action here, which hides the store button.
        Wire(storeBtn, isPurchased ? null : onClickStore);
        Wire(showBtn, () => WJUtils.OpenURL("market://details?id=" + appId));
        Wire(rateBtn, () => WJUtils.OpenURL(rateUrl));
        Wire(followBtn, () => WJUtils.OpenURL(followUrl));
        // The cast gives the conditional a type, so an empty contact URL yields null and hides the
        // button.
        Wire(contactBtn, string.IsNullOrEmpty(contactUrl) ? (Action)null : () => WJUtils.OpenURL(contactUrl));
        Wire(parentsBtn, () => WJUtils.ShowForParentDialog(appId, forparentsUrl));
        Wire(termsBtn, () => WJUtils.OpenURL(userTermsUrl));
        Wire(privacyBtn, () => WJUtils.OpenURL(privacyUrl));
        Wire(redeemBtn, () => OpenRedeem(onRedeemUsed));
        mOrigin = tran;
        StartCoroutine(Open(tran));
    }

    /// <summary>
    /// Hides a button that has no action. Clearing the listeners first keeps a repeated Show from
    /// stacking click handlers.
    /// </summary>
    private void Wire(Graphic button, Action action)
    {
        if (button == null)
            return;
        button.gameObject.SetActive(action != null);
        var click = EventTriggerListener.Get(button.gameObject).OnUnityClick;
        click.RemoveAllListeners();
        if (action != null)
            click.AddListener(() => { PlaySound("button"); action(); });
    }

    private void OpenRedeem(Action<int> onRedeemUsed)
    {
        // A screen wider than it is tall loads the landscape prefab, otherwise the portrait one.
        var redeem = Instantiate(Resources.Load<GameObject>(Screen.width > Screen.height ? "RedeemCodeL" : "RedeemCodeP")).GetComponent<RedeemCodeScript>();
        // Without a canvas from Show, the redeem panel goes under this panel's parent instead.
        redeem.transform.SetParent(renderCanvas != null ? renderCanvas.transform : transform.parent);
        redeem.transform.localScale = Vector3.one;
        redeem.transform.localPosition = Vector3.zero;
        redeem.onRedeemUsed = onRedeemUsed;
        redeem.Show(I18N.isChinese);
    }
}
