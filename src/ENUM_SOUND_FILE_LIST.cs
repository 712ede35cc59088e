/// <summary>
/// Sound table indices played by code. Index 1 is the button click that the screens play by number.
/// </summary>
public enum ENUM_SOUND_FILE_LIST //: int
{
	SNDITEMDROP				= 2,
}
