/// <summary>
/// MST_END (6) is one past the last real subtype.
/// </summary>
public enum MAP_SUB_TYPE //: int
{
	MST_TOWN				= 0,				//마을
	MST_OUTDOOR				= 1,				//야외
	MST_GOLD_DUNGEON		= 2,				//황금 던전
	MST_EXP_DUNGEON			= 3,				//경험치 던전
	MST_DAY_DUNGEON			= 4,				//요일 던전
	MST_EQUIP_DUNGEON		= 5,				//장비 던전
	MST_END					= 6,				//없으면 디폴트로 들어감.
}
