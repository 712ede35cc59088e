/// <summary>
/// This enum has no access modifier, so it is internal, unlike the public protocol enums, and other
/// assemblies cannot see it. Values run 0 to 35 without gaps, so a new code should take 36.
/// </summary>
enum FRIEND_PROTOCOL
{
	FP_LOGIN					= 0,				//로그인 하였음
	FP_LOGOUT					= 1,				//로그아웃 하였음
	FP_REFRESH					= 2,				//친구 목록들 갱신
	FP_LOAD						= 3,				//최초의 목록들 로드

	FP_FRIEND_LOAD				= 4,				//친구 목록
	FP_REQUEST_LOAD				= 5,				//내가 친구신청 보낸 캐릭터목록
	FP_RECEIVE_LOAD				= 6,				//친구 신청 받은 캐릭터 목록

	FP_SERACH					= 7,				//친구 정보 검색 요청
	FP_SERACH_FAIL				= 8,				//친구 정보 찾기 실패
	FP_SERACH_RECOMMEND			= 9,				//추천 친구 목록 요청 (최근 접속한 인원 30명)
	FP_SERACH_RECOMMEND_TIME	= 10,				//추천 친구 갱신 대기 시간

	FP_REQUEST					= 11,				//친구 신청
	FP_REQUEST_NAME				= 12,				//이름으로 친구 찾아서 신청하기
	FP_REQUEST_FAIL				= 13,				//이미 신청 했거나 이미 요청 받은 인원

	FP_REQUEST_NAME_FAIL		= 14,				// 보낸 친구 신청에 해당하는 캐릭터가 없음

	FP_ACCEPT					= 15,				//친구 신청 수락
	FP_ACCEPT_FAIL				= 16,				//이미 수락이 딘 인원

	FP_RECEIVE_INSERT			= 17,				//친구 신청 받은 인원 목록 추가
	FP_RECEIVE_DELETE			= 18,				//친구 신청 받은 인원 목록 삭제
	FP_RECEIVE_REJECT			= 19,				//친구 신청 거부
	FP_RECEIVE_REJECT_FAIL		= 20,				//친구 신청 거부 실패

	FP_REQUEST_INSERT			= 21,				//친구 신청 넣어주기 : 친구 - 등록시 친구 리스트 등 모두 처리
	FP_REQUEST_DELETE			= 22,				//친구 신청 중인 인원 목록 삭제 : 승락되서 빠지게 되면
	FP_REQUEST_CANCEL			= 23,				//친구 신청 취소
	FP_REQUEST_CANCEL_FAIL		= 24,				//친구 신청 거부 실패

	FP_FRIEND_INSERT			= 25,				//친구 추가 : 승락 하는 시점에 양쪽에 넣어줌
	FP_FRIEND_DELETE			= 26,				//친구 삭제 : 양쪽에서 삭제하기
	FP_FRIEND_DELETE_FAIL		= 27,				//친구 삭제 : 양쪽에서 삭제 실패

	FP_POINT_SEND				= 28,				//포인트 보내기
	FP_POINT_SEND_FAIL			= 29,				//포인트 보내기 실패 - 이미 보냄

	FP_POINT_RECV				= 30,				//포인트 받기
	FP_POINT_RECV_FAIL			= 31,				//포인트 받기 실패  - 이미 받음
	FP_POINT_SEND_STATE  		= 32,				//포인트 보냄 상태 (한번 보냄 or 미보냄)
	FP_POINT_RECV_STATE  		= 33,				//포인트 받음 상태 (한번 받음 or 미받음)

	FP_POINT_SEND_RESET		= 34,				//포인트 보냄 상태 리셋 (오전12시)

	FP_ERROR					= 35,				//대상자 부적합

	// Names the receive side uses, numbered as the codes above.
	FP_ONLINE					= FP_LOGIN,
	FP_LOAD_REQUEST_SEND		= FP_REQUEST_LOAD,
	FP_LOAD_REQUEST_RECV		= FP_RECEIVE_LOAD,
	FP_SEARCH					= FP_SERACH,
	FP_RECOMMEND				= FP_SERACH_RECOMMEND,
	FP_INSERT_RECV				= FP_RECEIVE_INSERT,
	FP_INSERT_CANCEL_RECV		= FP_RECEIVE_DELETE,
	FP_INSERT					= FP_REQUEST_INSERT,
	FP_INSERT_CANCEL_SEND		= FP_REQUEST_DELETE,
	FP_INSERT_COMPLETE			= FP_FRIEND_INSERT,
	FP_DELETE					= FP_FRIEND_DELETE,
}
