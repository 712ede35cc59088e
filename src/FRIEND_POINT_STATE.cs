/// <summary>
/// The SEND and RECV names share 0 and 1, so a value alone cannot say which was meant.
/// </summary>
public enum FRIEND_POINT_STATE //: int
{
	FPS_SEND_0=0,				//오늘 준적 없음
	FPS_SEND_1=1,				//오늘 줌

	FPS_RECV_0=0,				//오늘 받은적 없음.
	FPS_RECV_1=1,				//오늘 받음.
}
