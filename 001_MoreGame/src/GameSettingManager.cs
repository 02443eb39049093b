/*
 * Opens a settings panel from a prefab whose name encodes which optional buttons it has. It
 * parents the panel to the canvas and forwards every URL and callback to Show.
 */
using System;
using UnityEngine;

public class GameSettingManager {
    /// <summary>
    /// Each slot is 1 when its callback or string is present, and the last slot is "l" or "p". For
    /// example, home and rate on a 1920x1080 screen gives
    /// "settingpanel_home1_store0_show0_rate1_follow0_l".
    /// </summary>
    private const string PREFAB_FORMAT = "settingpanel_home{0}_store{1}_show{2}_rate{3}_follow{4}_{5}";

    public static GameSettingPanelScript Show (bool isStore, string privacyUrl, string userTermsUrl, string forparentsUrl,Action onClickStore,Action onClickHome,Action<int> onRedeemUsed, bool isPurchased, Canvas renderCanvas = null,string appId = null, string rateUrl = null, string followUrl = null, string contactUrl = null) {
        if (renderCanvas == null) {
            renderCanvas = GameObject.FindObjectOfType<Canvas> ();
        }
        var showHome = onClickHome != null;
        var showStore = onClickStore != null;
        var showProm = !string.IsNullOrEmpty(appId);
        var showRate = !string.IsNullOrEmpty(rateUrl);
        var showFollow = !string.IsNullOrEmpty(followUrl);
        // A square screen counts as portrait, since only a strictly wider screen yields "l".
        var comp = GameObject.Instantiate (Resources.Load<GameObject> (string.Format(PREFAB_FORMAT, showHome?1:0,showStore?1:0 ,showProm?1:0,showRate?1:0,showFollow?1:0, Screen.width>Screen.height ? "l" : "p"))).GetComponent<GameSettingPanelScript> ();
        comp.transform.SetParent (renderCanvas.transform);
        comp.transform.localScale = Vector3.one;
        comp.transform.localPosition = Vector3.zero;
        comp.Show (isStore,renderCanvas, appId, followUrl, contactUrl, rateUrl, forparentsUrl,userTermsUrl,privacyUrl, onClickStore, onClickHome,onRedeemUsed, isPurchased, null);
        return comp;
    }
}
