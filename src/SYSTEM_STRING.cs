/// <summary>
/// System string indices (XML_SystemString) that chat and friend search name. The first three are
/// the strings the other screens show by number for the same case; the chat ones have their own.
/// </summary>
public static class SYSTEM_STRING
{
	public const int NOT_ENOUGH_INVENTORY		= 5001;
	public const int SEARCH_SELF_NICKNAME		= 6104;
	public const int NO_MATCHED_USER			= 20004;
	public const int NEED_GOLD_FOR_ALLCHAT		= 20085;
	public const int NEED_ALLCHAT_COOLTIME		= 20086;		// {0}: seconds left
	public const int MOT_GROUP_MEMBER			= 20087;
	public const int WHISPER_REJECTED			= 20088;
	public const int NO_WHISPER_TARGET			= 20089;
	public const int NO_CHAT_TYPE				= 20090;
}
