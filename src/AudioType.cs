// Essentially an enum with string names
// Helps clean up code
public enum AudioType
{
	/// <summary>
	/// Unity serializes enum fields by number, so append new members last.
	/// </summary>
	SFX_Single,
	SFX_Looping,
	Music
}
