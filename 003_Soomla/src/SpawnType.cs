/// <summary>
/// What a shop or spawn entry creates. SpawnTypes is the same enum under its other name.
/// </summary>
public enum SpawnType
{
	Animal,
	Egg
}
