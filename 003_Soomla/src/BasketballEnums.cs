public enum BasketballAnimalState
{
	Init,
	MoveToTarget,
	Ready,
	InAir,
	RemoveFromScreen,
	MoveOffScreen,
	Removed,
	AddToRow
}

public enum BasketMovement
{
	None,
	VerticalSlow,
	VerticalFast,
	HorizontalSlow,
	HorizontalFast
}

public enum BasketPosition
{
	Top,
	Middle,
	Bottom
}

/// <summary>
/// InPlace is the default, so the progress image stays put until it is told to move.
/// </summary>
public enum ProgresState
{
	InPlace,
	Moving
}
