/// <summary>
/// Pet kinds. None is 0; the pets follow from 1 in body groups by position: the first eleven are
/// small, the next ten tall and the last ten flying (AnimalData.GetUnicornTypeFromAnimalType).
/// The names are the pets' Spine skin names and part of their save keys, so the order must stay.
/// </summary>
public enum AnimalTypes
{
	None,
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
	SunnySide,
	CloudHopper,
	BerryTwist,
	MapleLeaf,
	SkyDancer,
	FeatherLight,
	BreezyWing,
	TwinkleWing,
	BubbleFly,
	CandyWing,
	FrostWing,
	DawnFlutter,
	MistyWing,
	GlowBug
}
