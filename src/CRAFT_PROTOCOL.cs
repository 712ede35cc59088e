/// <summary>
/// Only one craft code exists, so a new one must take a value other than 0.
/// </summary>
public enum CRAFT_PROTOCOL //: int
{
	CRP_CRAFT					= 0,		//제조 결과

	// Request name of the send side; the server answers in the same code.
	CRAFT_PROTOCOL_CREATE		= CRP_CRAFT,
}
