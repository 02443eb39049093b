/// <summary>
/// One basketball level: its reward, how the basket moves, where it hangs and what a coin reward pays.
/// </summary>
[System.Serializable]
public class LevelData
{
	public RewardType rewardType;
	public BasketMovement basketMovement;
	public BasketPosition basketPosition;
	public int coinValue;
}
