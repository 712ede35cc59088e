/// <summary>
/// Sub-code of the spirit bullet requests (C2G_ETC), numbered as ETC_PROTOCOL.
/// </summary>
public enum ETCP //: int
{
	ETCP_SPIRIT_CAPSULE			= 0,		// ETCP_SPIRIT_BULLET_USE
}
