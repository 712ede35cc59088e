/// <summary>
/// System guide message codes; load complete is 5, numbered after the reward step.
/// </summary>
public enum SYSTEM_GUIDE_PROTOCOL //: int
{
	SGP_LOAD					= 0,
	SGP_INSERT					= 1,
	SGP_ACCEPT					= 2,
	SGP_COMPLETE				= 3,
	SGP_REWARD					= 4,

	SGP_LOAD_COMPLETE			= 5,
}
