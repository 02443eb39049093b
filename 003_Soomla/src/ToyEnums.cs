/// <summary>
/// Ride states of a toy; Empty is the idle default.
/// </summary>
public enum ToyState
{
	Empty,
	Equipping,
	Equipped,
	Removed,
	Removing
}

/// <summary>
/// Phases of a pet's jump onto or off a toy or bed.
/// </summary>
public enum AnimalJumpState
{
	Start,
	InAir,
	End
}

/// <summary>
/// How a pet last reached something: None by default, Drop when released by the player.
/// </summary>
public enum InteractionTypes
{
	None,
	Drop,
	StrongSwipe
}

/// <summary>
/// Auto: the pet got on by itself; Force: it was dropped on the toy or the toy was tapped to start.
/// </summary>
public enum EquipType
{
	Auto,
	Force
}

/// <summary>
/// One value per toy kind; only compared for equality.
/// </summary>
public enum ToyType
{
	Ball,
	Owl,
	ToyBox,
	BallPit,
	Cannon,
	FerrisWheel,
	Microphone,
	Plane,
	RockingHorse,
	Seesaw,
	Skate,
	Slide,
	Swing,
	Trampoline,
	Treadmill,
	Tunnel,
	Xylophone,
	Drums,
	Speaker
}

public enum CannonStates
{
	Idle,
	Ready
}

/// <summary>
/// Trick of a trampoline bounce; picked with Random.Range(0, 4), so Rotate720 is never chosen.
/// </summary>
public enum BonusAction
{
	None,
	Rotate180,
	Rotate360,
	RotateNegative360,
	Rotate720
}

/// <summary>
/// Side a fake animal plays a note on.
/// </summary>
public enum AnimationDirection
{
	None,
	Left,
	Center,
	Right
}
