/// <summary>
/// MT_END (3) is the number of map types.
/// </summary>
public enum MAP_TYPE //: int
{
	MT_TOWN			= 0,					//Safe Zone
	MT_INSTANCE		= 1,					//Dungeon
	MT_OUTDOOR  	= 2,					//Others
	MT_END			= 3,					//Count
}
