/*
 * Instantiates the landscape or portrait claim-coin prefab and parents it to the given canvas, or
 * to the first Canvas found. It sits 20 units above the centre, then receives the coin texture,
 * count, callback and origin through Show.
 */
using System;
using UnityEngine;

public class ClaimCoinManager {
    public static ClaimCoinScript Show (bool isLandscape,Texture2D coinTex, int coinCount, Action<int> onVideoPlayed, Canvas renderCanvas = null, Transform tran = null) {
        if (renderCanvas == null) {
            renderCanvas = GameObject.FindObjectOfType<Canvas> ();
        }
        var comp = GameObject.Instantiate (Resources.Load<GameObject> (isLandscape ? "ClaimCoinL" : "ClaimCoinP")).GetComponent<ClaimCoinScript> ();
        comp.transform.SetParent (renderCanvas.transform);
        comp.transform.localScale = Vector3.one;
        comp.transform.localPosition = Vector3.zero + Vector3.up * 20;
        comp.Show (coinTex, onVideoPlayed, coinCount, tran);
        return comp;
    }
}
