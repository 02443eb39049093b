/// <summary>
/// Scene identifiers numbered by order, running from CalneNor at 0 to JumperPortal at 6.
/// </summary>
public enum Scenes
{
	CalneNor,
	Game,
	Jumper,
	Drawing,
	Basketball,
	PostCard,
	JumperPortal
}
