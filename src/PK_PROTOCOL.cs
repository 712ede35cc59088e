/// <summary>
/// PK packet codes 0 to 8, matched by number with the server.
/// </summary>
public enum PK_PROTOCOL //: int
{
	PKP_LOAD				= 0,				//로드
	PKP_LOAD_COMPLETE		= 1,				//로드 컴플릿
	PKP_INSERT				= 2,				//인섲
	PKP_DELETE				= 3,				//삭제
	PKP_UPDATE				= 4,				//갱신
	PKP_MOCK				= 5,				//이졸 복수히
	PKP_REVENGE_TELEPORT	= 6,				//공격한 사람 위치로 이동.
	PKP_MODE_TYPE_FLAG		= 7,				//PK 모드 갱신.
	PKP_UPDATE_PKP_GRADE	= 8,				//PK 명성 등급(일반, 호전, 혼돈) 갱신..

	// Request names of the send side, numbered as the codes above.
	PK_MOCK					= PKP_MOCK,
	PK_REVENGE_TELEPORT		= PKP_REVENGE_TELEPORT,
	PK_PK_MODE_CHANGE		= PKP_MODE_TYPE_FLAG,
}
