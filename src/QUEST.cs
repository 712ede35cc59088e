/// <summary>
/// Sub-codes of the G2C_QUEST messages, numbered as the QUEST_PROTOCOL code named beside each.
/// </summary>
public enum QUEST //: int
{
	INFO					= 0,		// QP_LOAD
	ACCEPT					= 1,		// QP_ACCEPT
	REMOVE					= 3,		// QP_COMPLETE
	UPDATE					= 6,		// QP_UPDATE
}
