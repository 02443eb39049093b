/// <summary>
/// Unicorn variants, where None is 0 and the default, followed by eleven named variants.
/// </summary>
public enum UnicornTypes
{
	None,
	Blue,
	Chonky,
	Fiery,
	Mint,
	Peach,
	Pear,
	Pinky,
	Rainbow,
	Rosy,
	Snowy,
	Stary
}
