/// <summary>
/// What a LerpScale or LerpColor is doing; Neutral waits for StartLerp.
/// </summary>
public enum LerpState
{
	Neutral,
	Lerp,
	Delay,
	RandomScale,
	CustomScale,
	ScaleToCurve,
	LoopToCurve
}

public enum NotificationState
{
	CanBeEnabled,
	Enabled,
	Disabled
}

/// <summary>
/// Kind of a notification badge; Shop is the default.
/// </summary>
public enum NotificationType
{
	Shop,
	NewShopItem,
	NewGame
}

public enum PopupState
{
	BeginHide,
	BeginShow,
	Active,
	Inactive,
	CoolDown
}

public enum PopupType
{
	Hint,
	OptionalHint
}

public enum AdState
{
	None,
	Show,
	Complete
}

public enum HintState
{
	Enable,
	Disable,
	Destroy
}

public enum HintType
{
	HintTapEgg,
	HintTapGift
}

public enum HintManState
{
	None,
	Show
}

public enum MachineResults
{
	Waiting,
	Correct,
	Wrong
}

public enum ButtonState
{
	Neutral,
	Clicked
}
