/// <summary>
/// System string indices named by their number.
/// </summary>
public enum MESSAGE_INDEX //: int
{
	WARNING_MSG_05001		= 5001,
	WARNING_MSG_05004		= 5004,
	WARNING_MSG_06002		= 6002,
}
