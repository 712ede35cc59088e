/// <summary>
/// Compile-time constants for the login client id and secret and a cafe id.
/// </summary>
static class GLinkConfig
{
	public const string NaverLoginClientId = "NAVER_LOGIN_CLIENT_ID";
	public const string NaverLoginClientSecret = "NAVER_LOGIN_CLIENT_SECRET";
	// Naver cafe id
	public const int CafeId = 0;
}
