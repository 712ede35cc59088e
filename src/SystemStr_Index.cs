/// <summary>
/// System string indices (XML_SystemString) named by their number.
/// </summary>
public static class SystemStr_Index
{
	/// <summary>
	/// Each constant's name ends in its own value, so code that uses one reads as the plain string
	/// index; the entries are listed in ascending order, and a new one follows the same form.
	/// </summary>
	public const int SystemStr_Index_5115		= 5115;
	public const int SystemStr_Index_5116		= 5116;
	public const int SystemStr_Index_6109		= 6109;
	public const int SystemStr_Index_6111		= 6111;
	public const int SystemStr_Index_6112		= 6112;
	public const int SystemStr_Index_10001		= 10001;
	public const int SystemStr_Index_20017		= 20017;
	public const int SystemStr_Index_20032		= 20032;
	public const int SystemStr_Index_20035		= 20035;
	public const int SystemStr_Index_20036		= 20036;
	public const int SystemStr_Index_20073		= 20073;
}
