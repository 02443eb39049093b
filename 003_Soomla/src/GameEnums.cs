/// <summary>
/// The minigames of the games list; the names form the keys "<name>_isPlayed".
/// </summary>
public enum GamesList
{
	Postcard,
	Jumper,
	Drawing,
	Basketball
}

/// <summary>
/// Which game an InputManager serves.
/// </summary>
public enum GameType
{
	HomeGame,
	HatDecoration
}

/// <summary>
/// Music tracks; None is where the static track state starts.
/// </summary>
public enum Track
{
	None,
	Intro,
	Main,
	Jumper,
	Basketball,
	Drawing,
	Mask
}

public enum JumperEvents
{
	None
}

/// <summary>
/// One value per hat, in the order of PostcardController.hatList.
/// </summary>
public enum HatType
{
	Crown,
	Cap,
	PartyHat,
	Beanie,
	TopHat,
	Bow
}

public enum PostcardGameState
{
	HatSelection,
	Decoration
}

/// <summary>
/// State of a postcard stamp.
/// </summary>
public enum State
{
	DRAG,
	PLACED
}

/// <summary>
/// Neutral is 0, so no prompt shows before the game starts.
/// </summary>
public enum SequenceState
{
	Neutral,
	NewAnimal,
	PlayingSequence,
	WaitingForInput,
	GameOver
}
