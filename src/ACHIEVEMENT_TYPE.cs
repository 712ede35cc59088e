/// <summary>
/// Numbers are explicit and skip 2-5, 9-10, 29-30, 35 and 39-40, so each new entry needs its own
/// unused value. default(ACHIEVEMENT_TYPE) is NPC_KILL, because there is no none value.
/// </summary>
public enum ACHIEVEMENT_TYPE //: int
{
	NPC_KILL							= 0,
	NPC_ALL_KILL						= 1,
	PVP_ENTER							= 6,			//대전 횟수
	PVP_WIN								= 7,			//대전 승리
	PVP_LOSE							= 8,			//대전 패배
	DUNGEON_ENTER						= 11,			//던전참여횟수
	DUNGEON_GOLD_CLEAR					= 12,			//황금던전 정복횟
	DUNGEON_EXP_CLEAR					= 13,			//조련장 정복횟수
	DUNGEON_DAY_CLEAR					= 14,			//요일던전
	DUNGEON_EQUIP_CLEAR					= 15,			//장비던전
	INFINITYTOWER_CLEAR					= 16,			//무한의탑
	HONORTOWER_CLEAR					= 17,			//명예의탑
	DUNGEON_SHADOW_CLEAR				= 18,			//현자의섬
	DUNGEON_ELITE_CLEAR					= 19,			//정예몹처치횟수
	DUNGEON_ALL_CLEAR					= 20,			//보스처치횟수
	CH_LEVEL							= 21,			//캐릭터 레벨
	CH_BATTLEPOWER						= 22,			//캐릭터 전투력
	CH_SKILL_LEVELUP					= 23,			//스킬 강화
	GUARDIAN							= 24,			//가디언 강화
	MISSION_CLEAR						= 25,			//업적량
	ACHIEVEMENT_GRADEUP					= 26,			//장비 등급 강화
	QUEST_MAIN							= 27,			//메인 퀘스트
	PVP_KILL_COUNT						= 28,			//대전 킬 횟수

	ITEM_INSERT_GRADE					= 31,			//장비 획득 (강화 합산) -> 착용
	ITEM_BLACKSMITH						= 32,			//대장간 강화
	ITEM_ENCAHNT						= 33,			//인챈트 모루를 통한 강화
	ITEM_CRAFT							= 34,			//조합 갯수
	FRIENDSHIPPOINT						= 36,			//우정포인트 받기
	FRIEND_INSERT						= 37,			//친구 초대
	PARTY								= 38,			//파티 초대
	ITEM_USING							= 41,			//아이템 사용	 -> 등록
	ITEM_INSERT							= 42,			//아이템 획득
	ITEM_TYPE_USING						= 43,			//아이템 종류별 사용
	ITEM_TYPE_INSERT					= 44,			//아이템 종류별 획득
	MONEY_MINUS							= 45,			//문마(HONOR하드에서 변경)
	MONEY_PLUS							= 46,			//쥬얼(JEWEL하드에서 변경)
}
