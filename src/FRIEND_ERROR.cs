/// <summary>
/// The first error is 0, so a default-valued field reads as that error, not as success.
/// </summary>
public enum FRIEND_ERROR //: int
{
	FE_ERROR_NOT_FIND_PLAYER	= 0,				// 보낸 친구 신청에 해당하는 캐릭터가 없음
	FE_ERROR_REQUEST		= 1,				// 이미 신청 했거나 이미 요청 받은 인원
	FE_ERROR_ACCEPT			= 2,				// 이미 수락이 딘 인원
}
