/// <summary>
/// need_index of the party achievements. Sending an invitation counts as 1.
/// </summary>
public enum NEED_CONDITION //: int
{
	PARTY_ACCEPT_INVITEE	= 2,
}
