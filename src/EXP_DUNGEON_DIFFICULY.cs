/// <summary>
/// EDD_MAX is the count (6), so valid values run from 0 to 5.
/// </summary>
public enum EXP_DUNGEON_DIFFICULY //: int
{
	EDD_0			= 0,	//조련장 NORMAL_1
	EDD_1			= 1,	//조련장 NORMAL_2
	EDD_2			= 2,	//조련장 HARD_1
	EDD_3			= 3,	//조련장 HARD_2
	EDD_4			= 4,	//조련장 HELL_1
	EDD_5			= 5, 	//조련장 HELL_2
	EDD_MAX			= 6,
}
