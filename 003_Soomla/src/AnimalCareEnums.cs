/// <summary>
/// Drag state of a UI item (food box, milk bottle); None is idle.
/// </summary>
public enum ItemState
{
	None,
	Dragging,
	Returning,
	Hidden
}

/// <summary>
/// Newborn activity; saved as an int, so the order stays.
/// </summary>
public enum AnimalBabyStatus
{
	Idle,
	Eat,
	Sleep,
	Hungry
}

/// <summary>
/// Newborn stage; saved as an int with default 1 (CanInteract).
/// </summary>
public enum AnimalBabyState
{
	ShowAffection,
	CanInteract,
	CanGrow
}

public enum AnimalBabyEatState
{
	None,
	Eating,
	EatingEnd,
	Sleep
}

public enum MindBubbleType
{
	Feed,
	AdultFeed,
	GrowUp,
	Communicate
}

/// <summary>
/// Hide is the default, so a bubble starts hidden.
/// </summary>
public enum MindBubbleDisplayState
{
	Hide,
	Show
}

public enum MindBubbleState
{
	Idle
}

public enum AnimalCommunicateTypes
{
	None
}

/// <summary>
/// Seat states of a bed; Empty is the default that lets a pet in.
/// </summary>
public enum AnimalBedState
{
	Empty,
	Equipping,
	Equipped,
	Removing,
	Removed
}

/// <summary>
/// Picked at random by position, so exactly these two.
/// </summary>
public enum DialogType
{
	Short,
	Long
}

/// <summary>
/// Picked at random by position, so exactly these two.
/// </summary>
public enum DialogAction
{
	Animation,
	Emoji
}

public enum WaitingSide
{
	Left,
	Right
}

public enum AnimalDialogState
{
	None,
	InProgress,
	Completed
}

public enum ShowState
{
	Hide,
	Show,
	Delay
}

public enum TimerState
{
	None,
	Counting,
	Completed
}

public enum DetectionType
{
	Enter,
	Exit,
	Stay
}

/// <summary>
/// None is idle: Update moves only in Delay and Random.
/// </summary>
public enum LerpPositionState
{
	None,
	Delay,
	Random
}

public enum GoToType
{
	SMOOTH_DAMP,
	LERP
}

/// <summary>
/// Older list of pet skin names, read by the debug screen by index.
/// </summary>
public enum AnimalSkin
{
	PinkyHeart,
	StrawberryFluff,
	MintDrop,
	PeachPuff,
	SnowBall,
	StarDust,
	BlueBerry,
	Hamster,
	HoneyBun,
	CocoaBean,
	LemonZest,
	RainbowMane,
	RosyCheeks,
	FieryTail,
	ChonkyPaws,
	PearBlossom,
	MoonBeam,
	SunnySide
}
