/*
 * Exposes a line number and a line position, plus HasLineInfo, which tells whether that position
 * information is present.
 */
namespace Newtonsoft.Json
{
	public interface IJsonLineInfo
	{
		int LineNumber { get; }

		int LinePosition { get; }

		bool HasLineInfo();
	}
}
