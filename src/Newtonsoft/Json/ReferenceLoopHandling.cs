/*
 * Gives three responses to a reference loop: Error (zero, the default), Ignore, or Serialize.
 */
namespace Newtonsoft.Json
{
	public enum ReferenceLoopHandling
	{
		Error,
		Ignore,
		Serialize
	}
}
