/*
 * Chooses whether null values are Include-d or Ignore-d, where Include is zero and so the default.
 */
namespace Newtonsoft.Json
{
	public enum NullValueHandling
	{
		Include,
		Ignore
	}
}
