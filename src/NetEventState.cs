/// <summary>
/// Sub-codes of the G2C_BUFF messages. The four add codes share one layout. BUFF_ADD and
/// BUFF_REMOVE are BUFF_PROTOCOL's BP_INSERT and BP_DELETE; the other adds follow them.
/// </summary>
public enum NetEventState //: int
{
	BUFF_ADD				= 1,		// BP_INSERT
	BUFF_REMOVE				= 2,		// BP_DELETE
	BUFF_TARGET_ADD			= 6,
	BUFF_TARGET_AREA_ADD	= 7,
	BUFF_FIELD_ADD			= 8,
}
