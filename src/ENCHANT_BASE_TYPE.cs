/// <summary>
/// Enchant base groups by equipment kind: weapon 0, armor 1, accessory 2.
/// </summary>
public enum ENCHANT_BASE_TYPE //: int
{
	EBT_WEAPON		= 0,
	EBT_ARMOR		= 1,
	EBT_ACCESSORY	= 2,
}
