/// <summary>
/// Player-side states kept beside VelveVio.BUFF_STATE.
/// </summary>
public static class CommonEnums
{
	/// <summary>
	/// buff_state bits past BUFF_STATE's four masks (1, 2, 4, 8).
	/// </summary>
	public enum PC_BUFF_STATE
	{
		BUFF_STATE_COOLDOWN_POTION	= 16,
	}
}
