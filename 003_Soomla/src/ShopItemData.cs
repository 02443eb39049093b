/*
 * Serializable shop entry for an animal and its UI bindings. Buy and Claim each spawn the animal,
 * play the buy sound, mark the entry owned and close the shop. Buy also deducts price coins and
 * records the egg life type for egg spawns.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ShopItemData
{
    public string name;
    public int price;
    [HideInInspector]
    public Text priceField;
    [HideInInspector]
    public Button priceButton;
    public GameObject uiGO;
    public SpawnData spawnData;
    public bool canPurchase;
    public bool iapPurchase;
    public bool owned;
    public Sprite egg;
    public Sprite grownUp;
    [HideInInspector]
    public Image active;

    public void Buy()
    {
        // Because of the owned guard, repeat calls do nothing, so coins are charged only once.
        if (owned) return;

        World.instance.SpawnAnimal(spawnData.animalType, false);

        if (spawnData.spawnType == SpawnTypes.Egg)
        {
            PlayerDataManager.Instance.SetAnimalLifeType(spawnData.animalType, AnimalLifeTypes.Egg);
        }

        SoundController.instance.PlaySound(Sounds.Buy, 1f, false, 0f, 0f);

        World.instance._coinsBar.RemoveCoins(price);
        owned = true;
        World.instance.ShopClose();
    }

    public void Claim()
    {
        if (owned) return;

        World.instance.SpawnAnimal(spawnData.animalType, false);

        SoundController.instance.PlaySound(Sounds.Buy, 1f, false, 0f, 0f);

        owned = true;
        World.instance.ShopClose();
    }
}
