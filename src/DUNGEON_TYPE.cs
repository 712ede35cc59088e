/// <summary>
/// DT_MAX is the count (10), so an array indexed by dungeon type needs ten slots.
/// </summary>
public enum DUNGEON_TYPE //: int
{
	DT_GOLD				= 0,		//황금던전
	DT_EXP				= 1,		//조련장
	DT_DAY				= 2,		//요일던전
	DT_EQUIP			= 3,		//장비던전
	DT_RAID				= 4,		//레이드던전
	DT_INFINITY_TOWER	= 5,		//무한의탑
	DT_INFINITY_HONOR	= 6,		//명예의탑
	DT_PVP				= 7,		//대전
	DT_SHADOW			= 8,		//현자의섬 - 해당 던전 키는 InstanceID다.
	DT_ELITE			= 9,		//현자의 섬 이후로 사용안함
	DT_MAX				= 10,
}
