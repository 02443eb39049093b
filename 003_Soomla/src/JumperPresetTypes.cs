/// <summary>
/// Two jumper preset kinds, with Normal as 0, the default, and Portal as 1.
/// </summary>
public enum JumperPresetTypes
{
	Normal,
	Portal
}
