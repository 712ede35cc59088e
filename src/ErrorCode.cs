/// <summary>
/// System string indices of the blacksmith level-up warnings. NO_GOLD and NO_LEVELUP_MATERIAL are
/// the strings the other blacksmith screens show for missing gold and a missing material.
/// </summary>
public enum ErrorCode //: int
{
	NO_GOLD							= 5004,
	NO_LEVELUP_MATERIAL				= 6002,
	NOT_EXIST_BUNDLE_ITEM			= 6004,
	ILLEGAL_ITEM_LEVELUP_REQUEST	= 6005,
	MAXIMUM_ITEM_LEVELUP			= 20092,
}
