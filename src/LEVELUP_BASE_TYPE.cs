/// <summary>
/// Level-up base groups by equipment kind: weapon 0, armor 1, accessory 2.
/// </summary>
public enum LEVELUP_BASE_TYPE //: int
{
	LBT_WEAPON		= 0,
	LBT_ARMOR		= 1,
	LBT_ACCESSORY	= 2,
}
