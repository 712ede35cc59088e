/// <summary>
/// Codes run 0 to 15 with no gaps, and the server reads them by number, so a new code takes 16.
/// </summary>
public enum PARTY_PROTOCOL //: int
{
  	PP_CREATE			= 0,		//만들기 (RETURN PartyManager 리턴 값 : 파티생성, 오류(~이미 다른 파티에 소속됨)
  	PP_INVITE			= 1,		//초대
  	PP_ANSWER			= 2,		//초대 수락
  	PP_LEAVE			= 3,		//(강제) 탈퇴
  	PP_EXILE			= 4,		//리더 강제(추방)
  	PP_DESTROY			= 5,		//강제 종료 : 파괴 - 경험치 파티원에게 인원 수간 분배 ㄱㄱ
  	PP_MEMBER			= 6,		//멤버 정보 얻기
  	PP_TRANSFER_LEADER	= 7,		//리더 권한 위임
	PP_UPDATELOCATION	= 8,		//리더의 현재 위치 갱신하기
  	PP_LEADER			= 9, 		//리더 님만 직접적으로 말하기 위함. (파티원 말하기는 PACKET_PARTY_CHAT)
	PP_INFO				= 10,		//파티 정보 요청/결과
	PP_NEW_UPDATEATTR	= 11,		//파티원 새로운 정보 갱신
	PP_RECALL_MEMBER	= 12,		//파티원 소환
	PP_TELEPORT_TO_MEMBER = 13,		//파티원에 소환되어 이동하기.
	PP_DISBAND			= 14,		//파티 해산하기.
	PP_RECALL_MEMBER_ANS= 15,		//파티원을 소화할지 패킷

	// Request names of the send side, numbered as the codes above.
	PP_CREAT			= PP_CREATE,
	PP_INVITE_ANSWER	= PP_ANSWER,
	PP_BANISH_MEMBER	= PP_EXILE,
	PP_A_RECALL_ME_MEMBER = PP_RECALL_MEMBER,
	PP_GOTO_MEMBER		= PP_TELEPORT_TO_MEMBER,
	PP_A_RECALL_ME_MEMBER_ANSWER = PP_RECALL_MEMBER_ANS,
}
