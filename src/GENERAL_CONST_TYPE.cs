/// <summary>
/// GCT_MAX is the count (23), and valid keys are 0 to 22. To add a key, insert it before GCT_MAX
/// and raise GCT_MAX.
/// </summary>
public enum GENERAL_CONST_TYPE //: int
{
	GCT_INVENTORY_DEFAULT_NUM			= 0,
	GCT_INVENTORY_MAX_NUM				= 1,
	GCT_INVENTORY_EXPAND_PRICE			= 2,
	GCT_INVENTORY_EXPAND_COUNT			= 3,
	GCT_HP_POTION_COOLTIME				= 4,
	GCT_MP_POTION_COOLTIME				= 5,
	GCT_GOLD_DUNGEON					= 6,				// 황금 던전
	GCT_EXP_DUNGEON						= 7,				// 조련장
	GCT_DAY_DUNGEON						= 8,				// 요일 던전
	GCT_EQUIP_DUNGEON					= 9,				// 장비 던전
	GCT_RAID_DUNGEON					= 10,				// 레이드 보스
	GCT_ITEM_TRANSCEND_INFO				= 11,				// 아이템 초월 강화 정보
	GCT_ITEM_SIGNATURE_SKILL_UP_INFO 	= 12,				// 아이템 시그님 스킬 강화 정보
	GCT_INFINITYTOWER_DUNGEON			= 13,				//무한의탑
	GCT_INFINITY_HONOR_DUNGEON			= 14,				//명예의탑
	GCT_PVP_DUNGEON						= 15,				//PVP 득점(연속킬)
	GCT_SHADOW_DUNGEON					= 16,				//현자의섬 점수 
	GCT_ELITE_DUNGEON					= 17,	   			//현자의 섬
	GCT_PVP_DUNGEON_BUFF				= 18,				//PVP 연속킬 보상 버프
	GCT_GENERAL_1						= 19,				// 다회용 상수
	GCT_GENERAL_2						= 20,
	GCT_GENERAL_3						= 21,
	GCT_GENERAL_4						= 22,
	GCT_MAX								= 23,
}
