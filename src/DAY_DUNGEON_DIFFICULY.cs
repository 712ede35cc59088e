/// <summary>
/// DDD_MAX is the count (6), so valid values are 0 to 5.
/// </summary>
public enum DAY_DUNGEON_DIFFICULY //: int
{
	DDD_0			= 0,	//요일 던전 NORMAL_1
	DDD_1			= 1,	//요일 던전 NORMAL_2
	DDD_2			= 2,	//요일 던전 HARD_1
	DDD_3			= 3,	//요일 던전 HARD_2
	DDD_4			= 4,	//요일 던전 HELL_1
	DDD_5			= 5, 	//요일 던전 HELL_2
	DDD_MAX			= 6,
}
