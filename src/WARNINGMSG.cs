/// <summary>
/// System string indices of the warnings that the blacksmith and the shop name: each is the string
/// the other screens show by number for the same case.
/// </summary>
public static class WARNINGMSG
{
	public const int NotEnoughInventory			= 5001;
	public const int LockItemByCrystal			= 5002;		// red diamonds
	public const int LockItemByDia				= 5003;		// blue diamonds
	public const int SHORTAGE_GOLD				= 5004;
	public const int LockItemByGold				= 5004;
	public const int NOT_SELECTABLE				= 6002;
	public const int LockItemByPkGrade			= 20041;
	public const int ERR_NOT_ENOUGH_PK_POINT	= 20049;
	public const int AlreadyBuyThisItem			= 20094;
}
