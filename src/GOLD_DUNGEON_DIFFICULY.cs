/// <summary>
/// GDD_MAX is the count (6), so values 0 to 5 are valid.
/// </summary>
public enum GOLD_DUNGEON_DIFFICULY //: int
{
	GDD_0			= 0,	//황금던전 NORMAL_1
	GDD_1			= 1,	//황금던전 NORMAL_2
	GDD_2			= 2,	//황금던전 HARD_1
	GDD_3			= 3,	//황금던전 HARD_2
	GDD_4			= 4,	//황금던전 HELL_1
	GDD_5			= 5, 	//황금던전 HELL_2
	GDD_MAX			= 6,
}
