/*
 * Sets up the prize shown in the basket from a level's data. InitReward copies the coin value and
 * reward type and picks the coin, gift or star sprite, while Show and Hide toggle the object.
 */
using UnityEngine;

public class BasketballReward : MonoBehaviour
{
    public int coinValue;
    public RewardType rewardType;
    public Sprite coinSprite, giftSprite, starSprite;

    public SpriteRenderer spriteRenderer;
    private Vector3 originalScale;
    /// <summary>
    /// Keeps the authored scale so each InitReward can undo the star's smaller size.
    /// </summary>
    private void Awake()
    {
        originalScale = spriteRenderer.transform.localScale;
    }

    public void InitReward(LevelData _levelData)
    {
        coinValue = _levelData.coinValue;

        Sprite prizeSprite = coinSprite;
        rewardType = _levelData.rewardType;
        spriteRenderer.transform.localScale = originalScale;
        // An unlisted type keeps the coin sprite at the original scale.
        switch (rewardType)
        {
            case RewardType.Coin:
                prizeSprite = coinSprite;
                break;
            case RewardType.Gift:
                prizeSprite = giftSprite;
                break;
            case RewardType.Star:
                prizeSprite = starSprite;
                spriteRenderer.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);

                break;
            default:
                break;
        }
        SetImage(prizeSprite);
    }

    private void SetImage(Sprite _sprite)
    {
        spriteRenderer.sprite = _sprite;
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }
    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
