/// <summary>
/// Numbers the buff messages, from load (0) up to current HP (5).
/// </summary>
public enum BUFF_PROTOCOL //: int
{
	BP_LOAD					=0,
	BP_INSERT				=1,
	BP_DELETE				=2,
	BP_UPDATE				=3,
	BP_RECONNECT			=4,
	BP_CURHP				=5,
}
