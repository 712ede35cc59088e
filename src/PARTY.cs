/// <summary>
/// Sub-codes of the G2C_PARTY messages, numbered as the PARTY_PROTOCOL code named beside each.
/// INVITE, the acknowledgement of this player's own invitation, has no such code and takes the
/// next free value.
/// </summary>
public enum PARTY //: int
{
	CHANGELEADER			= 0,		// PP_CREATE (the handler reports a new party)
	REQUEST					= 1,		// PP_INVITE (an invitation to this player)
	APPROVE					= 2,		// PP_ANSWER (a member joined)
	LEAVE					= 3,		// PP_LEAVE
	MEMBERINFO				= 6,		// PP_MEMBER
	INFO					= 10,		// PP_INFO
	RECALL					= 12,		// PP_RECALL_MEMBER
	INVITE					= 16,
}
