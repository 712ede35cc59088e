/// <summary>
/// buff_state bits as CharAnimator names them; the values are VelveVio.BUFF_STATE's masks.
/// </summary>
public static class BuffType
{
	public const int Guardian			= (int)VelveVio.BUFF_STATE.BSF_TRANSFORM;
	public const int Curse				= (int)VelveVio.BUFF_STATE.BSF_CHAOS;
	public const int Debuff_Transform	= (int)VelveVio.BUFF_STATE.BSF_TRANSFORMDEBUFF;
	public const int Stun				= (int)VelveVio.BUFF_STATE.BSF_SILENCE;
}
