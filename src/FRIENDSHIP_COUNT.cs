/// <summary>
/// need_index of the friendship point achievements.
/// </summary>
public enum FRIENDSHIP_COUNT //: int
{
	FRIENDSHIP_POINT_SEND	= 1,
	FRIENDSHIP_POINT_RECV	= 2,
}
