/// <summary>
/// GState bits as CharAnimator names them; the values are MiroZa.CGS's masks. A player who may not
/// fight yet (PK_CANT) is in the ready state.
/// </summary>
public static class EntityState
{
	public const long ENTITY_STATE_DEAD				= (long)MiroZa.CGS.CGSF_DEAD;
	public const long ENTITY_STATE_SAFEZONE			= (long)MiroZa.CGS.CGSF_IMMUNETODAMAGE;
	public const long ENTITY_STATE_PLAYER_READY		= (long)MiroZa.CGS.CGSF_PK_CANT;
}
