/// <summary>
/// System string indices of the blacksmith warnings: missing gold, and a source or material not
/// chosen.
/// </summary>
public static class WARNINGMSG
{
	public const int SHORTAGE_GOLD				= 5004;
	public const int NOT_SELECTABLE				= 6002;
}
