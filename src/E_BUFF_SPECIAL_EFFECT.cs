/// <summary>
/// Buff table special_effect. 0 is no special effect; each other value sets its own buff_state
/// bit or starts its own motion in ObjectData.
/// </summary>
public enum E_BUFF_SPECIAL_EFFECT //: int
{
	sp_guard				= 1,
	sp_auto					= 2,
	sp_debuff				= 3,
	sp_stan					= 4,
	sp_feverMode			= 5,
}
