/// <summary>
/// Popup identifiers take their values from declaration order, so inserting a member renumbers
/// every later one.
/// </summary>
public enum Popups
{
	MatchingMachine,
	AdToSkipMatching,
	AdSkipEggHatching,
	BonusCoins,
	WatchAdGetCoins,
	PrivacyPolicy,
	Shop,
	Games,
	Win,
	Lose,
	WatchAdToContinue,
	Portal,
	StarHints
}
