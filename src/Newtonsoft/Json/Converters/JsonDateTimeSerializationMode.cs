/*
 * Gives four DateTime serialization modes: Local, Utc, Unspecified, or RoundtripKind.
 */
namespace Newtonsoft.Json.Converters
{
	public enum JsonDateTimeSerializationMode
	{
		Local,
		Utc,
		Unspecified,
		RoundtripKind
	}
}
