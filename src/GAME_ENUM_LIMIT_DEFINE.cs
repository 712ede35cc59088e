namespace VelveVio
{
/// <summary>
/// Fixed limits of the game rules.
/// </summary>
public enum GAME_ENUM_LIMIT_DEFINE //: int
{
	ITEM_LEVELUP_BASE_ITEM	= 10,		// materials in one item level-up
}
}
