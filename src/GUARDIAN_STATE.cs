/// <summary>
/// need_index of the guardian achievements: the number of guardians owned, and their levels
/// gained in total. 0 would match any need_index.
/// </summary>
public enum GUARDIAN_STATE //: int
{
	NUM						= 1,
	TRANSENDENCE			= 2,
}
