/// <summary>
/// Six difficulty steps numbered 0 to 5; DDT_MAX equals that count.
/// </summary>
public enum DUNGEON_DIFFICULTY_TYPE //: int
{
DDT_0				= 0,
DDT_1				= 1,
DDT_2				= 2,
DDT_3				= 3,
DDT_4				= 4,
DDT_5				= 5,
DDT_MAX  			= 6,
}
