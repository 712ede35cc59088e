/// <summary>
/// GDP_LOAD_COMPLETE is 9, not 1, so don't assume LOAD_COMPLETE directly follows LOAD.
/// </summary>
public enum GUARDIAN_PROTOCOL //: int
{
	GDP_LOAD					= 0,
	GDP_INSERT					= 1,
	GDP_LEVEL_UP				= 2,
	GDP_GRADE_UP				= 3,
	GDP_SUMMON_GUARDIAN			= 4,
	GDP_CREATE_GUARDIAN			= 5,			//가디언 생성
	GDP_REMOVE_GUARDIAN			= 6,			//가디언 삭제
	GDP_LEARN					= 7,			//가디언 스킬 배우기
	GDP_LEARN_BY_GRADE_UP		= 8,			//가디언 진화로 인한 스킬 배우기
	GDP_LOAD_COMPLETE			= 9,
}
