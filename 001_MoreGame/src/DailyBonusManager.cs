/*
 * Opens the daily bonus panel only when C.IsShouldClaimed returns true, and returns null
 * otherwise. It chooses the landscape or portrait prefab, falls back to the main camera, and
 * copies the icons, coin amounts, layer name and callbacks onto the new component.
 */
using System;
using TORVILOR.MODULE.DailyBonus;
using UnityEngine;

public class DailyBonusManager {
    public static DailyBonusMainScript Show (Texture2D[] itemIcons, Texture2D[] boxGiftIcons, int[] coins, string layerName, Action<RectTransform> charCallback, Action<int, int> onSaveGiftClaimed, bool isLandscape = true, System.Action onDailyPanelClose = null, Camera panelCamera = null) {
        if (!C.IsShouldClaimed ()) {
            Debug.Log ("daily gift NOT ready for claim !");
            return null;
        }
        if (panelCamera == null) {
            panelCamera = Camera.main;
        }
        DailyBonusMainScript comp = GameObject.Instantiate (Resources.Load<GameObject> (isLandscape ? "DailyBonusPanel" : "DailyBonusPanel_Portrait")).GetComponent<DailyBonusMainScript> ();
        comp.isLandscape = isLandscape;
        comp.SetCamera(panelCamera);
        comp.itemIcons = itemIcons;
        comp.boxGiftIcons = boxGiftIcons;
        comp.OnDailyPanelClose = onDailyPanelClose;
        comp.OnSaveGiftClaimed = onSaveGiftClaimed;
        comp.LayerName = layerName;
        comp.coinNums = coins;
        // Runs before Show returns, so the caller can fill charRoot right away.
        if (charCallback != null) {
            charCallback (comp.charRoot);
        }
        return comp;
    }
}
