/// <summary>
/// Grade-up base groups by equipment kind: weapon 0, armor 1, accessory 2.
/// </summary>
public enum GRADEUP_BASE_TYPE //: int
{
	GBT_WEAPON		= 0,
	GBT_ARMOR		= 1,
	GBT_ACCESSORY	= 2,
}
