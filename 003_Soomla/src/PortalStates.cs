/// <summary>
/// Portal states, where Unavailable is 0 and so is the default of an unset field.
/// </summary>
public enum PortalStates
{
	Unavailable,
	SpawnEgg,
	SpawnCoins,
	SpawnStar
}
