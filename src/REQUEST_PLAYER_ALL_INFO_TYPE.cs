/// <summary>
/// RPAIT_DEFAULT is 0, so an unset request type asks for the default info.
/// </summary>
public enum REQUEST_PLAYER_ALL_INFO_TYPE //: int
{
	RPAIT_DEFAULT				= 0, // 기본
	RPAIT_PVP					= 1, // PVP
	RPAIT_INFINITY_HONNOR		= 2, // 명예의 탑
}
