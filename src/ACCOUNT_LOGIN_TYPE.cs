/// <summary>
/// Codes 0 to 5 naming the provider an account logs in through.
/// </summary>
public enum ACCOUNT_LOGIN_TYPE //: int
{
 ALT_LOCAL = 0,
 ALT_GOOGLE = 1,
 ALT_APPLE = 2,
 ALT_ONE = 3,
 ALT_FACEBOOK = 4,
 ALT_GUEST = 5,
}
