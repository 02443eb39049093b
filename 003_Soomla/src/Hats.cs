/*
 * Serializable record tying one hat type to its sprite, price text, buy button, scale effect, coin
 * price and ad-lock flag.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Hats
{
    public HatType type;
    public Sprite sprite;
    public Text price;
    public Button buyButton;
    public LerpScale lerpScale;
    public int priceCoins;
    public bool adLocked;
}
