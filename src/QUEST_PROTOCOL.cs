/// <summary>
/// QP_LOAD_COMPLETE is 7, so it comes after the update codes rather than next to QP_LOAD.
/// </summary>
public enum QUEST_PROTOCOL //: int
{
	QP_LOAD					= 0,
	QP_ACCEPT				= 1,
	QP_UPDATE_VALUE			= 2,
	QP_COMPLETE				= 3,
	QP_REWARD				= 4,
	QP_INSERT				= 5,
	QP_UPDATE				= 6,
	QP_LOAD_COMPLETE		= 7,

	// Request names of the send side, numbered as the codes above.
	QUEST_Accept			= QP_ACCEPT,
	QUEST_Update_Value		= QP_UPDATE_VALUE,
	QUEST_Complete			= QP_COMPLETE,
	QUEST_Reward			= QP_REWARD,
	QUEST_Update			= QP_UPDATE,
}
