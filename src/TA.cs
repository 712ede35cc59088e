/// <summary>
/// Flags at bits 16 and 17, so both can be combined in one value.
/// </summary>
public enum TA //: int
{
	TA_VILLAGE			= 1<<16,
	TA_SAFE				= 1<<17,
}
