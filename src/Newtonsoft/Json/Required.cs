/*
 * Gives member requirement levels numbered 0 to 2: Default, AllowNull and Always.
 */
namespace Newtonsoft.Json
{
	public enum Required
	{
		Default,
		AllowNull,
		Always
	}
}
