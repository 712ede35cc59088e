/// <summary>
/// Sub-codes of the C2G_SYSTEM_GUIDE requests, numbered as SYSTEM_GUIDE_PROTOCOL.
/// </summary>
public enum GUIDE_PROTOCOL //: int
{
	GP_GUIDE_ACCEPT				= 2,		// SGP_ACCEPT
	GP_GUIDE_COMPLETE			= 3,		// SGP_COMPLETE
	GP_GUIDE_REWARD				= 4,		// SGP_REWARD
}
