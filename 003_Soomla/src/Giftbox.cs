/*
 * A tappable gift box grows in from zero scale, shows a child visual chosen by its type, and on
 * touch grants its reward and removes itself. Start picks which child of the first child to
 * reveal. OnTouch applies the effect for that type, removes the gift data from the world list and
 * saves the list. It then plays effects, destroys the object and asks the world to extend the
 * room. Update drives the grow-in and, when a ScaleByZ is attached, a gentle pulse around its
 * starting multiplier.
 */
using System.Collections.Generic;
using UnityEngine;

public class Giftbox : MonoBehaviour,ITouchable
{
    public float scaleSmoothTime;
    float scaleVelocity;
    public int giftCoinsAmount;
    public GiftData giftData;
    public GiftboxType type;
    float scale;
    public ScaleByZ scaleByZ;
    float startZScale;

    void Awake()
    {
        // Starts invisible so that Update's SmoothDamp of the scale field from 0 toward 1 gives a
        // grow-in.
        transform.localScale = Vector3.zero;
        if(scaleByZ != null)
        {
            // Captured once so that Update's pulse scales the original multiplier instead of
            // compounding on its own output.
            startZScale = scaleByZ.scaleMultiplier;
        }
    }

    private void Start()
    {
        int index=0;
        if(type == GiftboxType.ItemLevel)
        {
            // The integer Random.Range excludes its upper bound, so ItemLevel gifts show child 1
            // or 2, while Coins keeps index 0.
            index = Random.Range(1, 3);
        }
        else if(type == GiftboxType.MatchingMachine)
        {
            index = 3;
        }
        else if (type == GiftboxType.ClothesRack||type==GiftboxType.Portal)
        {
            index = 4;
        }
        // The chosen visual's offset is moved onto the container, so the container's position,
        // used later for the star effect, sits on the visible item.
        transform.GetChild(0).localPosition = transform.GetChild(0).GetChild(index).transform.localPosition;
        transform.GetChild(0).GetChild(index).localPosition = Vector3.zero;
        transform.GetChild(0).GetChild(index).gameObject.SetActive(true);
        Instantiate(World.instance.prefabStarExplode, transform.position,Quaternion.identity);
    }

    /// <summary>
    ///Opens the gift and grants its content such as coins, level item..
    /// </summary>
    public void OnTouch(TouchInfo _touch)
    {
        GiftboxType giftboxType = type;
        if (giftboxType != GiftboxType.Coins)
        {
            if(giftboxType == GiftboxType.ItemLevel)
            {
                if (ItemsDisplay.instance.sort)
                {
                    ItemsDisplay.instance.SetItemOwnedByLevel(giftData.giftIndex);
                }
                else
                {
                    PlayerPrefs.SetInt("ItemUnlocked" + giftData.giftIndex, 1);
                }
                ItemsDisplay.instance.DisplayItems();
            }
            else if(giftboxType == GiftboxType.MatchingMachine)
            {
                PlayerPrefs.SetInt("MatchingMachine", 1);
                GameObject machine = Instantiate(World.instance.prefabMatchingMachine, World.instance.gameParent);
                World.instance.machine = machine.GetComponent<Machine>();
                machine.AddComponent<Saveable>().key = "MatchingMachine";
            }
            else if(giftboxType == GiftboxType.ClothesRack)
            {
                PlayerPrefs.SetInt("ClothesRackOwned", 1);
                World.instance.ClothesRack.SetActive(true);
            }
            else if(giftboxType == GiftboxType.Portal)
            {
                World.instance.PortalController.EnablePortal();
            }
        }
        else
        {
            // Coin gifts clear the CoinGiftActive preference and open the bonus-coins popup
            // instead of granting anything directly.
            PlayerPrefs.SetInt("CoinGiftActive", 0);
            World.instance.ShowPopup(Popups.BonusCoins);
        }
        // Runs for every gift type before the list is saved.
        World.instance.listGifts.list.Remove(giftData);
        World.instance.SaveGifts();
        SoundController.instance.PlaySound(Sounds.BoxOpen, 1f, false, 0f, 0f);
        Instantiate(World.instance.prefabStarExplode, transform.GetChild(0).position, Quaternion.identity);
        Destroy(gameObject);
        // Destroy takes effect at the end of the frame, so this call still runs after it.
        World.instance.ExtendRoom();
    }

    void Update()
    {
        scale = Mathf.SmoothDamp(scale, 1f, ref scaleVelocity, scaleSmoothTime);
        transform.localScale = Vector3.one*scale;
        if(scaleByZ != null)
        {
            // The sine argument is (t - 0.5) * 360 degrees in radians, one cycle per second, and
            // (sin + 1) / 2 maps it to 0..1, so the factor ranges from 1 to 1.08. At t = 0.75 the
            // angle is 90 degrees, sin is 1, and the factor is 1.08.
            scaleByZ.scaleMultiplier = startZScale * (1f + (Mathf.Sin((Time.time - 0.5f) * 90 * Mathf.Deg2Rad * 4f) + 1f) / 2f * 0.08f);
        }
    }
}
