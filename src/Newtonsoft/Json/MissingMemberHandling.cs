/*
 * Chooses Ignore (zero) or Error for input that names a member the target type lacks.
 */
namespace Newtonsoft.Json
{
	public enum MissingMemberHandling
	{
		Ignore,
		Error
	}
}
