/// <summary>
/// Attendance kinds 0 to 2; ATTENDANCE_TYPE_MAX is their count, usable as a bound.
/// </summary>
public enum ATTENDANCE_TYPE //: int
{
	ATTENDANCE_TYPE_MONTH			= 0,
	ATTENDANCE_TYPE_KEEP_CONNECT	= 1,
	ATTENDANCE_TYPE_WEEK			= 2,
	ATTENDANCE_TYPE_MAX				= 3,
}
