/// <summary>
/// Body kinds Small, Tall and Flying, plus a member named Null with value 3.
/// </summary>
public enum UnicornType
{
	Small,
	Tall,
	Flying,
	Null
}
