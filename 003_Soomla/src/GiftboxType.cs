/// <summary>
/// Gift box kinds, numbered by position from Coins at 0 to Portal at 4.
/// </summary>
public enum GiftboxType
{
	Coins,
	ItemLevel,
	MatchingMachine,
	ClothesRack,
	Portal
}
