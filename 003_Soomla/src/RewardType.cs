/// <summary>
/// Reward kinds numbered by position: Coin is 0, Gift 1 and Star 2.
/// </summary>
public enum RewardType
{
	Coin,
	Gift,
	Star
}
