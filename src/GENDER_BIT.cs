/// <summary>
/// GBF_COSTUME_HIDE is the flag for bit 0 (value 1); GB_COSTUME_HIDE is that bit's index.
/// </summary>
public enum GENDER_BIT //: int
{
	GB_COSTUME_HIDE			= 0,
	GBF_COSTUME_HIDE			= 1 << 0,
}
