/// <summary>
/// Account age codes: AAT_NONE is 0 and AAT_19 is 1.
/// </summary>
public enum ACCOUNT_AGE_TYPE //: int
{
 AAT_NONE = 0,
 AAT_19 = 1,
}
