/// <summary>
/// Attendance packet codes, matched by number with the server.
/// </summary>
public enum ATTENDANCE_PROTOCOL //: int
{
	ATTP_LOAD					=0,
	ATTP_LOAD_COMPLETE			=1,
	ATTP_INSERT					=2,
	ATTP_UPDATE					=3,
	ATTP_REWARD					=4,

	// Request name of the send side, numbered as the code above.
	ATTENDANCE_REWARD			=ATTP_REWARD,
}
