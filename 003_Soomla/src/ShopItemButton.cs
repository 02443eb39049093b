/*
 * Shows one animal as a shop entry. It shows the egg sprite, and a price for an egg that can still
 * be bought. The entry looks dimmed when the egg cannot be bought and switches to the grown-up
 * sprite once the animal is an adult in the world.
 */
using ContainerCore;
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ShopItemButton : MonoBehaviour
{
    [SerializeField]
    private Button button;

    [SerializeField]
    private Button priceButton;

    [SerializeField]
    private Text priceLabel;

    /// <summary>
    /// Exposes the main button's event. The price button forwards to it, so both buttons run the
    /// same listeners.
    /// </summary>
    public Button.ButtonClickedEvent OnClick => button.onClick;

    public void SetAnimalData(AnimalSpawnlData _animalData, bool _isOwned)
    {
        (button.image).overrideSprite = _animalData.Egg;
        // The price shows only for purchasable eggs that are not owned and not already in the
        // world. The price button pulses through LerpScale when the coins cover the price and
        // stops pulsing otherwise.
        if (_animalData.CanPurchase
            && !_isOwned
            && !World.instance.AnimalExists(_animalData.AnimalType))
        {
            priceButton.gameObject.SetActive(true);
            button.image.color = new Color(1f, 1f, 1f, 1f);
            LerpScale lerpScale = priceButton.GetComponent<LerpScale>();

            if (World.instance._coinsBar.value >= _animalData.Price)
            {
                if (lerpScale != null)
                {
                    lerpScale.StartCustomLerp(LerpState.Lerp, 2.8f, 0, 0.2f);
                }
            }
            else
            {
                if (lerpScale != null)
                {
                    lerpScale.EndLerp();
                }
            }

            priceLabel.text = _animalData.Price.ToString();
        }
        else
        {
            if (priceButton != null)
            {
                priceButton.gameObject.SetActive(false);
            }

            // Eggs that cannot be bought are shown at half opacity.
            if (!_animalData.CanPurchase)
            {
                button.image.color = new Color(1f, 1f, 1f, 0.5f);
            }
        }

        AnimalLifeTypes animalLife = World.instance.GetAnimalLifeType(_animalData.AnimalType);
        // An animal already in the world overrides this. An adult shows the grown-up sprite at 250
        // by 250, and any life stage other than Null restores full opacity.
        if (animalLife != AnimalLifeTypes.Null)
        {
            if (animalLife == AnimalLifeTypes.Adult)
            {
                button.image.overrideSprite = _animalData.GrownUp;
                button.image.rectTransform.sizeDelta = new Vector2(250, 250);
            }

            button.image.color = new Color(1f, 1f, 1f, 1f);
        }
    }

    private void OnPriceButtonClick()
    {
        OnClick.Invoke();
    }

    /// <summary>
    /// The listener is added on enable and removed on disable, so it is never added twice.
    /// </summary>
    private void OnEnable()
    {
        priceButton.onClick.AddListener(OnPriceButtonClick);
    }

    private void OnDisable()
    {
        priceButton.onClick.RemoveListener(OnPriceButtonClick);
    }
}
