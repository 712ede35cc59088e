/// <summary>
/// System string indices of the bundle-sell warnings: the list is full, and a grade was added only
/// in part because the list filled.
/// </summary>
public static class WMT
{
	public const int NO_LOT_SELL_ITEM_OVER		= 20091;
	public const int NO_LOT_OVER_PART_SELL		= 20093;
}
