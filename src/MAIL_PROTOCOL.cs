/// <summary>
/// Codes run 0 to 11 with no gaps, so a new code should take 12.
/// </summary>
public enum MAIL_PROTOCOL //: int
{
	MMP_LOAD					= 0,		//우체통 전부 로드
	MMP_INSERT					= 1,		//우체통 추가
	MMP_DELETE					= 2,		//우체통 삭제
	MMP_RECEIVE					= 3,		//우체통에 있는 내용물 받기
	MMP_RECEIVE_NAME			= 4,		//우체통에 있는 내용물 캐릭터명으로 받기
	MMP_SEND_SUCCESS			= 5,		//우편 보내기 성공
	MMP_SEND_FAIL				= 6,		//우편 보내기 실패
	MMP_CHANGE_SNAME			= 7,		//캐릭터 명 바뀌었음을 전송
	MMP_RECV					= 8,		//우편 하나 받기 요청
	MMP_RECV_ALL				= 9,		//일괄 받기
	MMP_RECV_RESULT				= 10,		//받기 결과
	MMP_UPDATE_BIT				= 11,		//등록

	// Names the network code uses, numbered as the codes above. MP_RECV is both the request to
	// take one mail's contents and the server's notice of a new mail.
	MP_LOAD						= MMP_LOAD,
	MP_DELETE					= MMP_DELETE,
	MP_RECV						= MMP_RECV,
	MP_RECV_ALL					= MMP_RECV_ALL,
	MP_READ						= MMP_RECV_RESULT,
}
