/// <summary>
/// Codes 0 to 3 for loading, inserting, updating and resetting shop buy limits.
/// </summary>
public enum SHOP_BUY_LIMIT_INFO //: int
{
	SBLI_LOAD					= 0,
	SBLI_INSERT					= 1,
	SBLI_UPDATE					= 2,
	SBLI_RESET					= 3,
}
